/*
 * Keeps the text toolbar in step with the font of the selected text or of the current page, and
 * handles the main form's window, keyboard, close and paint events. Text-editing callbacks feed
 * font lists, undo and redo counts and scroll points into the toolbar, menu and ruler controls.
 * While these controls are being set from a font, _bNeedChangeFont is false, and it is set back to
 * true afterwards. On first activation the form loads the pending document and sizes several
 * static per-page arrays in GText and RowItem to the page count. Those arrays, like
 * GText.RecordFont, are indexed by page index, and _nCurrentPage selects the entry the toolbar
 * reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.AccessControl;
using System.Text;
using System.Windows.Forms;
using SevenZip;
using MyGraphics;
using PageSetup;
using PrintSetup;
using ElnoRa;
using SPDATA;
using NpoiHelp;

namespace SP_Editor
{
    public partial class frmMain : Form
    {
        #region EventHandler

        /// <summary>
        /// Updates the text toolbar from tf and from the current page's entry in GText.RecordFont.
        /// The name and size steps each catch their own exceptions, show the message and return. A
        /// return there skips the style buttons and leaves _bNeedChangeFont false.
        /// </summary>
        private void GText_FontCallBack(TFont tf)
        {
            _bNeedChangeFont = false;
            try
            {
                int index = -1;
                try
                {
                    index = tsbTextFontNameCmb.Items.IndexOf(tf.FamilyName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);

                    return;
                }
                // The name box is only set when tf's family is in the list, and the text comes
                // from the current page's RecordFont rather than from tf.
                if (index != -1)
                {
                    try
                    {
                        tsbTextFontNameCmb.Text = GText.RecordFont[_nCurrentPage].FamilyName;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
                try
                {
                    // This lookup only chooses a branch, and both branches below do the same
                    // thing.
                    index = _lstFloatFontSize.IndexOf(tf.FontSize);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                int nIndex = 0;
                if (index != -1)
                {
                    try
                    {
                        // GetSizeIndex maps the format and width selections and the font size,
                        // truncated to an int, to a combo index. If the index is not below the
                        // item count, the current selection is left unchanged.
                        nIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)GText.RecordFont[_nCurrentPage].FontSize);
                        if (tsbTextFontSizeCmb.Items.Count > nIndex)
                        {
                            tsbTextFontSizeCmb.SelectedIndex = nIndex;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
                else
                {
                    try
                    {
                        nIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)GText.RecordFont[_nCurrentPage].FontSize);
                        if (tsbTextFontSizeCmb.Items.Count > nIndex)
                        {
                            tsbTextFontSizeCmb.SelectedIndex = nIndex;
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
            tbTextSub.Checked = tf.Superscript;
            tbTextSup.Checked = tf.Subscript;
            // The style buttons, shading menu and effect menu follow the current page's recorded
            // font, not tf.
            tsbTextItalic.Checked = GText.RecordFont[_nCurrentPage].Italic;
            tsbTextBold.Checked = GText.RecordFont[_nCurrentPage].Bold;
            tsbTextUnderLine.Checked = GText.RecordFont[_nCurrentPage].UnderLine;
            tsbTextRim.Checked = GText.RecordFont[_nCurrentPage].Rim;
            tsbTextVertical.Checked = GText.RecordFont[_nCurrentPage].Vertical;
            SetTextShadow(GText.RecordFont[_nCurrentPage]);
            SetTextEffect(GText.RecordFont[_nCurrentPage].Effect);
            _bNeedChangeFont = true;
        }
        /// <summary>
        /// Passes the font's shading flag and hatch style to the overload below.
        /// </summary>
        private void SetTextShadow(TFont tf)
        {
            SetTextShadow(tf.Shading, tf.ShadingStyle);
        }
        /// <summary>
        /// Unchecks every drop-down item, casting each to ToolStripMenuItem, so any other item type
        /// in that list would throw here. When shading is off, "None" is checked and the style is
        /// ignored. A hatch style with no case below leaves every item unchecked.
        /// </summary>
        private void SetTextShadow(bool bShading, WndAPI.HatchStyles hsShadingStyle)
        {
            foreach (object item in tsbTextShadow.DropDownItems)
            {
                ((ToolStripMenuItem)item).Checked = false;
            }
            if (!bShading)
            {
                tsbTextShadowNone.Checked = true;
                return;
            }
            switch (hsShadingStyle)
            {
                case WndAPI.HatchStyles.Horizontal:
                    tsbTextShadowHorizontal.Checked = true;
                    break;
                case WndAPI.HatchStyles.Vertical:
                    tsbTextShadowVertical.Checked = true;
                    break;
                case WndAPI.HatchStyles.BackwardDiagonal:
                    tsbTextShadowBDiagonal.Checked = true;
                    break;
                case WndAPI.HatchStyles.Cross:
                    tsbTextShadowCross.Checked = true;
                    break;
                case WndAPI.HatchStyles.DiagonalCross:
                    tsbTextShadowDiagonalCross.Checked = true;
                    break;
                case WndAPI.HatchStyles.ForwardDiagonal:
                    tsbTextShadowFDiagonal.Checked = true;
                    break;
            }
        }
        /// <summary>
        /// Unchecks every effect item, then checks the one matching te. TwoColor, FourColor and any
        /// other value leave no item checked.
        /// </summary>
        private void SetTextEffect(TextEffect te)
        {
            foreach (object item in tsbTextEffect.DropDownItems)
            {
                ((ToolStripMenuItem)item).Checked = false;
            }
            switch (te)
            {
                case TextEffect.None:
                    tsbTextEffNone.Checked = true;
                    break;
                case TextEffect.Shadow:
                    tsbTextEffShadow.Checked = true;
                    break;
                case TextEffect.Outline:
                    tsbTextEffOutline.Checked = true;
                    break;
                case TextEffect.Surround:
                    tsbTextEffSurround.Checked = true;
                    break;
                case TextEffect.TwoColor:
                    break;
                case TextEffect.FourColor:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// ls holds one font per run of the selected text. A non-empty selection enables cut and
        /// copy, and paste is passed as false in both cases. One font is shown directly. For
        /// several fonts, only controls whose attribute differs between fonts are cleared.
        /// Attributes that match are left as they were and are not set from the fonts. For example,
        /// two bold runs of different sizes clear the size box but leave the bold button untouched.
        /// </summary>
        private void GText_TextSelectionChangedCallBack(List<TFont> ls)
        {
            if (ls.Count != 0)
            {
                SetCutCopyPasteState(true, true, false, 3);
            }
            else {
                SetCutCopyPasteState(false, false, false, 3);
            }
            if (ls.Count == 0) return;
            if (ls.Count == 1)
            {
                _bNeedChangeFont = false;
                tsbTextFontNameCmb.Text = ls[0].FamilyName;
                tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)ls[0].FontSize);
                tsbTextItalic.Checked = ls[0].Italic;
                tsbTextBold.Checked = ls[0].Bold;
                tsbTextUnderLine.Checked = ls[0].UnderLine;
                tsbTextRim.Checked = ls[0].Rim;
                SetTextShadow(ls[0].Shading, ls[0].ShadingStyle);
                SetTextEffect(ls[0].Effect);
                _bNeedChangeFont = true;

                // When the current text object's size truncates to 5, FontSize_ONE is set on row 0
                // of the selection's end paragraph. If the selection spans paragraphs, it is also
                // set on row 0 of the start paragraph. Both indexes come from _urSelectedRange and
                // must be valid in paragraphitem.
                if ((int)_curGText.FontSize == 5)
                {
                    //跨段
                    if (_curGText._urSelectedRange.EndParagraphIndex != _curGText._urSelectedRange.StartParagraphIndex)
                    {
                        _curGText.paragraphitem[_curGText._urSelectedRange.EndParagraphIndex]._rowItems[0].FontSize_ONE = true;
                        _curGText.paragraphitem[_curGText._urSelectedRange.StartParagraphIndex]._rowItems[0].FontSize_ONE = true;
                    }
                    else
                    { //同段
                        _curGText.paragraphitem[_curGText._urSelectedRange.EndParagraphIndex]._rowItems[0].FontSize_ONE = true;
                    }
                }
            }
            else
            {
                _bNeedChangeFont = false;

                // Every later font is compared with the first. Each flag turns false at its first
                // difference and never turns true again.
                TFont tf1 = ls[0];
                TFont tf2 = null;
                bool bFontName = true;
                bool bFontSize = true;
                bool bItalic = true;
                bool bBold = true;
                bool bUnderLine = true;
                bool bRim = true;
                bool bShadow = true;
                bool bEffect = true;
                bool bSup = true;
                bool bSub = true;
                for (int i = 1; i < ls.Count; i++)
                {
                    tf2 = ls[i];
                    if (bFontName)
                    {
                        try
                        {
                            if (tf1.FamilyName != tf2.FamilyName)
                                bFontName = false;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    if (bFontSize)
                    {
                        try
                        {
                            if (tf1.FontSize != tf2.FontSize)
                                bFontSize = false;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    if (bItalic && tf1.Italic != tf2.Italic)
                        bItalic = false;
                    if (bBold && tf1.Bold != tf2.Bold)
                        bBold = false;
                    if (bUnderLine && tf1.UnderLine != tf2.UnderLine)
                        bUnderLine = false;
                    if (bRim && tf1.Rim != tf2.Rim)
                        bRim = false;
                    if (bShadow && (tf1.Shading != tf2.Shading || tf1.ShadingStyle != tf2.ShadingStyle))
                        bShadow = false;
                    if (bEffect && tf1.Effect != tf2.Effect)
                        bEffect = false;
                    if (bSup && tf1.Superscript != tf2.Superscript)
                        bSup = false;
                    if (bSub && tf1.Subscript != tf2.Subscript)
                        bSub = false;
                    // Stops scanning once all of the listed flags are false, since further fonts
                    // could not change them.
                    if (!bFontName && !bFontSize && !bItalic && !bBold && !bUnderLine && !bRim && !bShadow && !bEffect && !bSup) break;
                }
                // SelectedIndex -1 empties the combo box, so mixed names or sizes show as blank.
                if (!bFontName)
                    tsbTextFontNameCmb.SelectedIndex = -1;
                if (!bFontSize)
                    tsbTextFontSizeCmb.SelectedIndex = -1;
                if (!bItalic)
                    tsbTextItalic.Checked = false;
                if (!bBold)
                    tsbTextBold.Checked = false;
                if (!bUnderLine)
                    tsbTextUnderLine.Checked = false;
                if (!bRim)
                    tsbTextRim.Checked = false;
                // Passing false checks "None", and the hatch style argument is then ignored.
                if (!bShadow)
                    SetTextShadow(false, WndAPI.HatchStyles.ForwardDiagonal);
                if (!bEffect)
                    SetTextEffect(TextEffect.None);
                if (!bSup)
                    tbTextSub.Checked = false;
                if (!bSub)
                    tbTextSup.Checked = false;
                _bNeedChangeFont = true;
            }
        }
        /// <summary>
        /// A count of zero disables both the menu item and the toolbar button for that action, and
        /// any other count enables both. InitToolBars calls this with 0, 0, so both start disabled.
        /// </summary>
        private void GText_UndoRedoCallBack(int nUndo, int nRedo)
        {
            if (nUndo == 0)
            {
                mniEditUndo.Enabled = false;
                tsbComUndo.Enabled = false;
            }
            else
            {
                mniEditUndo.Enabled = true;
                tsbComUndo.Enabled = true;
            }

            if (nRedo == 0)
            {
                mniEditRedo.Enabled = false;
                tsbComRedo.Enabled = false;
            }
            else
            {
                mniEditRedo.Enabled = true;
                tsbComRedo.Enabled = true;
            }
        }
        /// <summary>
        /// Math.Abs turns the scroll position into a positive ruler origin. For example, (-120,
        /// -40) becomes (120, 40).
        /// </summary>
        private void GText_ScrollCallBack(Point pt)
        {
            _ruler.StartPoint = new Point(Math.Abs(pt.X), Math.Abs(pt.Y));
        }

        #endregion

        #region InitToolBars
        /// <summary>
        /// Both toolbars are built first. Then tlsCommon's location is stored, cut and copy are
        /// disabled with paste following CanPaste(), and undo and redo are disabled.
        /// </summary>
        public void InitToolBars()
        {
            InitTlbTextPro();
            InitTlbTools();

            _ptTlsCommon = tlsCommon.Location;
            SetCutCopyPasteState(false, false, CanPaste());
            GText_UndoRedoCallBack(0, 0);
        }
        /// <summary>
        /// Fills the font list with installed families, leaving out the four "SP Face" names. It
        /// selects "黑体", or "Arial" for English, and falls back to the last entry when that name is
        /// absent. The size is chosen from the current page's recorded font, so GText.RecordFont
        /// must already have an entry at _nCurrentPage. On an exception the method returns before
        /// _fCurrentFontSize is assigned.
        /// </summary>
        public void InitTlbTextPro()
        {
            _ptTlsTextPro = tlsTextPro.Location;
            tsbTextFontNameCmb.Items.Clear();
            foreach (FontFamily ff in FontFamily.Families)
            {
                if (ff.Name != "SP Face 1" && ff.Name != "SP Face 2" && ff.Name != "SP Face 3" && ff.Name != "SP Face 4")
                    tsbTextFontNameCmb.Items.Add(ff.Name);
            }
            if (tsbTextFontNameCmb.Items.Count != 0)
            {
                int index = tsbTextFontNameCmb.Items.IndexOf("黑体");
                if (Language == LanguageDef.LAN_ENG)
                    index = tsbTextFontNameCmb.Items.IndexOf("Arial");

                if (index >= 0)
                    tsbTextFontNameCmb.SelectedIndex = index;
                else
                    tsbTextFontNameCmb.SelectedIndex = tsbTextFontNameCmb.Items.Count - 1;
            }
            // Both branches run the same selection code, whatever the item count.
            if (tsbTextFontSizeCmb.Items.Count > 10)
            {
                try
                {
                    tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)GText.RecordFont[_nCurrentPage].FontSize);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            else
            {
                try
                {
                    tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)GText.RecordFont[_nCurrentPage].FontSize);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            _fCurrentFontSize = GText.RecordFont[_nCurrentPage].FontSize;
        }
        /// <summary>
        /// Stores tlsTools' location and registers the five drawing buttons in
        /// _ctrlToolStripButtons, with CanMultiChecked turned off.
        /// </summary>
        private void InitTlbTools()
        {
            _ptTlsTools = tlsTools.Location;
            _ctrlToolStripButtons.CanMultiChecked = false;
            _ctrlToolStripButtons.Add(tsbToolsLine);
            _ctrlToolStripButtons.Add(tsbToolsRectangle);
            _ctrlToolStripButtons.Add(tsbToolsEllipse);
            _ctrlToolStripButtons.Add(tsbToolsFreeLine);
            _ctrlToolStripButtons.Add(tsbToolsPolygon);
        }
        #endregion

        /// <summary>
        /// Turns the five drawing buttons and the page-frame insert commands, both toolbar button
        /// and menu item, on or off together.
        /// </summary>
        private void EnableTools(bool bEnable)
        {
            tsbToolsLine.Enabled = bEnable;
            tsbToolsRectangle.Enabled = bEnable;
            tsbToolsEllipse.Enabled = bEnable;
            tsbToolsFreeLine.Enabled = bEnable;
            tsbToolsPolygon.Enabled = bEnable;
            tsbInsertPageFrame.Enabled = bEnable;
            mniInsertPageFrame.Enabled = bEnable;
            
        }
        /// <summary>
        /// The preview panel is hidden when the form is less than 80 pixels wider than it. For
        /// example, a 300-pixel preview in a 370-pixel form is hidden. The splitter is moved out to
        /// at least Width - 240: at width 1000, a distance of 700 becomes 760. The ruler is created
        /// here the first time, with a copy of the margin.
        /// </summary>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            if (this.Width < pnlPreview.Width + 80)
            {
                pnlPreview.Visible = false;
            }
            else
            {
                pnlPreview.Visible = true;
            }
            if (splForm.SplitterDistance < this.Width - 240)
            {
                splForm.SplitterDistance = this.Width - 240;
            }
            ResetDestRect();
            // AutoScrollPosition comes back with non-positive coordinates, so the absolute values
            // give the ruler its scrolled origin.
            Point pt = pnlView.AutoScrollPosition;
            pt.X = Math.Abs(pt.X);
            pt.Y = Math.Abs(pt.Y);
            if (_ruler == null)
            {
                _ruler = new Ruler(pnlClient);
                _ruler.Margin = new Point(_ptMargin.X, _ptMargin.Y);
            }
            _ruler.StartPoint = pt;

            pnlClient.Invalidate();
            RealignPages();
        }
        /// <summary>
        /// Performs the deferred document load on first activation, then refreshes the Caps Lock
        /// and Num Lock indicators on every activation. The flag is cleared before LoadFile, so a
        /// later activation never loads again, even after a failure. A failed load closes the form.
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            if (_bNeedForeLoad)
            {
                _bNeedForeLoad = false;
                if (LoadFile(_strFullDocPath))
                {
                    // Each per-page array is sized to the page count and filled with defaults
                    // before the page values are copied in: selectauto 0, repeat_record 1,
                    // DigitTypeRecord 0, empty InsertZeroNum lists, and nupcountvalue 0.
                    _nMaxPageCnt = _pageItems.Count;
                    RowItem.selectauto = new int[_nMaxPageCnt];
                    System.Array.Clear(RowItem.selectauto, 0, RowItem.selectauto.Length);
                    GText.repeat_record = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                        GText.repeat_record[i] = 1;

                    GText.DigitTypeRecord = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                        GText.DigitTypeRecord[i] = 0;

                    // Clear empties the existing list object in place, which also affects any
                    // other holder of that reference, before a new list replaces it.
                    GText.InsertZeroNum.Clear();

                    GText.InsertZeroNum = new List<ArrayList>();
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        ArrayList li = new ArrayList();
                        GText.InsertZeroNum.Add(li);
                    }

                    InitRecordFont();
                    GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                        GText.nupcountvalue[i] = 0;

                    // Each page's stored values are written at gpitem.Index, so every Index must
                    // be below the page count. InsertZero is cloned so GText and the page do not
                    // share one ArrayList.
                    foreach (GPageItem gpitem in _pageItems)
                    {
                        RowItem.selectauto[gpitem.Index] = gpitem.IsAuto;
                        GText.repeat_record[gpitem.Index] = gpitem.RepRecord;
                        GText.DigitTypeRecord[gpitem.Index] = gpitem.DigitType;
                        GText.InsertZeroNum[gpitem.Index] = (ArrayList)gpitem.InsertZero.Clone();
                        GText.nupcountvalue[gpitem.Index] = gpitem.NupCount;
                        GText.RecordFont[gpitem.Index] = gpitem.RecordFont;
                    }
                    // RowItem.currentpage is set before SetCurrentPage so that both start on page
                    // 0.
                    _nCurrentPage = 0;
                    RowItem.currentpage = _nCurrentPage;
                    SetCurrentPage(_nCurrentPage);
                }
                else
                {
                    this.Close();
                }

            }
            // The value returned for each lock key is compared with zero here, whereas KeyDown
            // tests bit 0 of its low byte.
            if (WndAPI.GetKeyState((int)Keys.Capital) > 0)
            {
                tslCAP.Enabled = true;
            }
            else
            {
                tslCAP.Enabled = false;
            }
            if (WndAPI.GetKeyState((int)Keys.NumLock) > 0)
            {
                tslNUM.Enabled = true;
            }
            else
            {
                tslNUM.Enabled = false;
            }
        }
        /// <summary>
        /// Clears key and mouse state and releases the cursor clip when the form loses focus. A
        /// move or rotate is cancelled. A free-line stroke is finished by calling the mouse-up
        /// handler with _bMouseDown set, and with _bMouseMove set only if points were collected. A
        /// polygon is finished through the double-click handler with null arguments, so that
        /// handler must accept nulls.
        /// </summary>
        private void frmMain_Deactivate(object sender, EventArgs e)
        {
            _keyPressed = Keys.None;
            _bMouseDown = false;
            _bMouseMove = false;
            Cursor.Clip = Rectangle.Empty;
            if (_job == CurrentJobs.Move || _job == CurrentJobs.Rotate)
            {
                CurrentJob = CurrentJobs.None;
                SetCursor(-1);
            }
            else if (_job == CurrentJobs.FreeLine)
            {
                _bMouseDown = true;
                if (_lsPointTmp.Count > 0)
                {
                    _bMouseMove = true;
                }
                pnlView_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
            else if (_job == CurrentJobs.Polygon)
            {
                pnlView_MouseDoubleClick(null, null);
            }
            if (_bBeginDrag)
            {
                _bBeginDrag = false;
                Cursor.Clip = Rectangle.Empty;
            }
        }
        /// <summary>
        /// Caps Lock and Num Lock set their indicators from bit 0 of the first byte of the key
        /// state. BitConverter uses machine byte order, so on little-endian machines this is the
        /// low byte. PageUp and PageDown move one page within range after focusing the view.
        /// </summary>
        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Capital)
            {
                if ((Convert.ToInt16(System.BitConverter.GetBytes(WndAPI.GetKeyState((int)Keys.Capital))[0]) & 0x1) == 1)
                {
                    tslCAP.Enabled = true;
                }
                else
                {
                    tslCAP.Enabled = false;
                }
            }
            else if (e.KeyCode == Keys.NumLock)
            {
                if ((Convert.ToInt16(System.BitConverter.GetBytes(WndAPI.GetKeyState((int)Keys.NumLock))[0]) & 0x1) == 1)
                {
                    tslNUM.Enabled = true;
                }
                else
                {
                    tslNUM.Enabled = false;
                }
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                if (_nCurrentPage < _pageItems.Count - 1)
                {
                    SetFocus2View();
                    SetCurrentPage(_nCurrentPage + 1);
                }
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                if (_nCurrentPage > 0)
                {
                    SetFocus2View();
                    SetCurrentPage(_nCurrentPage - 1);
                }
            }
            else if (e.KeyCode == Keys.Up)
            {
                // Up and Down change page directly when the text object has one paragraph. With
                // two paragraphs they change page only when upFirst or downFirst is set. With more
                // paragraphs, or no current text object, the page is not changed here.
                if (null != _curGText)
                {
                    if (_curGText.paragraphitem.Count == 1)
                    {
                        if (_nCurrentPage > 0)
                        {
                            SetFocus2View();
                            SetCurrentPage(_nCurrentPage - 1);
                        }
                    }
                    else if (_curGText.paragraphitem.Count == 2)
                    {
                        if (upFirst)
                        {
                            if (_nCurrentPage > 0)
                            {
                                SetFocus2View();
                                SetCurrentPage(_nCurrentPage - 1);
                            }
                        }
                    }
                }
            }
            else if (e.KeyCode == Keys.Down)
            {

                if (null != _curGText)
                {
                    if (_curGText.paragraphitem.Count == 1)
                    {
                        if (_nCurrentPage < _pageItems.Count - 1)
                        {
                            SetFocus2View();
                            SetCurrentPage(_nCurrentPage + 1);
                        }
                    }
                    else if (_curGText.paragraphitem.Count == 2)
                    {
                        if (downFirst)
                        {
                            if (_nCurrentPage < _pageItems.Count - 1)
                            {
                                SetFocus2View();
                                SetCurrentPage(_nCurrentPage + 1);
                            }
                        }
                    }
                }
            }
        }
        private void frmMain_KeyUp(object sender, KeyEventArgs e)
        {
        }
        /// <summary>
        /// Writes page setup and selection settings as one comma-separated line: the material type
        /// as an int, then width, length, AutoLength, direction, the two combo indexes and the two
        /// text box values. Write errors are ignored. A DialogResult of OK skips the Word control
        /// and the save prompt.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                string strWirte = (int)_pgSetup.MaterialType + "," + _pgSetup.PageSize.Width + "," + _pgSetup.PageSize.Length
                              + "," + _pgSetup.AutoLength + "," + _pgSetup.PageDirection + "," + cb_autoselect.SelectedIndex + "," + cb_select.SelectedIndex + ","
                              + tbfirst.Text + "," + tbend.Text;
               
                File.WriteAllText(FILE_SETTING_PATH, strWirte, Encoding.Default);
            }
            catch
            {
            }
            if (this.DialogResult == DialogResult.OK) return;
            if (winWordControl1 != null && winWordControl1.Visible == true)
            {
                try
                {
                    winWordControl1.ColseAndSave();
                }
                catch { }
            }
            
            // When ChangeFile() reports changes, the user is asked to save. Yes saves and cancels
            // closing if SaveFile fails. No closes without saving. Cancel keeps the form open. If
            // the language is neither Chinese nor English, no prompt appears and result stays Yes,
            // so the file is saved.
            if (this.ChangeFile())
            {
                DialogResult result = DialogResult.Yes;
                if (Language == LanguageDef.LAN_CHS)
                {
                    result = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (Language == LanguageDef.LAN_ENG)
                {
                    result = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }

                if (result == DialogResult.Yes)
                {
                    if (!SaveFile()) e.Cancel = true;
                }
                else if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }

        }
        /// <summary>
        /// Draws all page items into an off-screen buffer, then renders it to the panel in one
        /// step. The lock on this serialises painting with any other code that locks the form. The
        /// scroll offset is applied before the zoom scale, so it stays in device pixels while page
        /// items draw in unzoomed coordinates. Exceptions are only written to the console, and the
        /// frame is then not rendered.
        /// </summary>
        private void pnlView_Paint(object sender, PaintEventArgs e)
        {
            lock (this)
            {
                try
                {
                    using (BufferedGraphics bufferGraphics = BufferedGraphicsManager.Current.Allocate(e.Graphics, pnlView.ClientRectangle))
                    {
                    Graphics graphics = bufferGraphics.Graphics;
                    graphics.Clear(pnlView.BackColor);
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;//抗锯齿
                    graphics.TranslateTransform(pnlView.AutoScrollPosition.X, pnlView.AutoScrollPosition.Y);
                    graphics.ScaleTransform(_fZoom, _fZoom);
                    foreach (GPageItem gpitem in _pageItems)
                    {
                        gpitem.Draw(graphics);
                    }
                    bufferGraphics.Render();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }
        /// <summary>
        /// Passes IME composition start to the current text object. With no current text object it
        /// is ignored.
        /// </summary>
        private void pnlView_ImeStartComposition()
        {
            if (null != _curGText)
                _curGText.OnImeStartComposition();
        }
        /// <summary>
        /// Passes IME composition end to the current text object. With no current text object it is
        /// ignored.
        /// </summary>
        private void pnlView_ImeEndComposition()
        {
            if (null != _curGText)
                _curGText.OnImeEndComposition();
        }
    }
}
