/*
 * Keeps frmMain's toolbars, menus, ruler and view in step with the text object and with form-level
 * events. Callbacks from the text object bring in a font, a selection's fonts, undo and redo
 * counts or a scroll point, and the handlers set the matching controls from them. While these
 * handlers set the font controls, _bNeedChangeFont is held false and is set back to true
 * afterwards. _nCurrentPage indexes GText.RecordFont and the other per-page static arrays, and the
 * Activated handler sizes those arrays to the loaded page count before any page is shown. The
 * remaining handlers set up the toolbars, react to resizing, lock keys and page keys, finish mouse
 * work when focus is lost, save settings and ask about changes on close, and paint every page
 * through a buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using MyGraphics;
using ElnoRa;

namespace SP_Editor
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Sets the text toolbar from a font reported by the text object. The font name is only
        /// checked for presence in the combo; the text and the style flags shown are read from the
        /// current page's recorded font.
        /// </summary>
        private void GText_FontCallBack(TFont tf)
        {
            // Held false while the controls below are set from code, so anything that checks it
            // sees false for these changes; it is set back to true at the end.
            this._bNeedChangeFont = false;

            try
            {
                // 改变字体名称
                int nIndex;
                try
                {
                    nIndex = this.tsbTextFontNameCmb.Items.IndexOf(tf.FamilyName);
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

                // A name that is not in the list (-1) leaves the combo's text unchanged.
                if(nIndex != -1)
                    try
                    {
                        this.tsbTextFontNameCmb.Text = MyGraphics.GText.RecordFont[_nCurrentPage].FamilyName;
                    }
                    catch(Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }
                try
                {
                    // nIndex is the size's position in _lstFloatFontSize. Both branches below do
                    // the same work, so the selected size is always the page's recorded size
                    // mapped by GetSizeIndex.
                    nIndex = _lstFloatFontSize.IndexOf(tf.FontSize);
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                int nIndexNew = 0;

                    if (nIndex != -1)
                    {
                        try
                        {
                            nIndexNew = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)MyGraphics.GText.RecordFont[_nCurrentPage].FontSize);
                            // Guards against an index past the end of the size list, which would
                            // make SelectedIndex throw.
                            if (tsbTextFontSizeCmb.Items.Count > nIndexNew)
                                tsbTextFontSizeCmb.SelectedIndex = nIndexNew;
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    else
                    {
                        try
                        {
                            nIndexNew = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)MyGraphics.GText.RecordFont[_nCurrentPage].FontSize);
                            if (tsbTextFontSizeCmb.Items.Count > nIndexNew)
                                tsbTextFontSizeCmb.SelectedIndex = nIndexNew;
                        }
                        catch(Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }

                    }
            }
            catch (Exception expFont)
            {
                // Errors outside the inner handlers are only written to the console, and the
                // toolbar update goes on.
                Console.WriteLine(expFont.Message);
            }
            this.tbTextSub.Checked = tf.Superscript;
            this.tbTextSup.Checked = tf.Subscript;
            // 改变字体属性
            #region Detail
            this.tsbTextItalic.Checked = MyGraphics.GText.RecordFont[_nCurrentPage].Italic;
            // Unlike the name, these states come from the recorded font of _nCurrentPage and not
            // from tf.
            this.tsbTextBold.Checked = MyGraphics.GText.RecordFont[_nCurrentPage].Bold;
            this.tsbTextUnderLine.Checked = MyGraphics.GText.RecordFont[_nCurrentPage].UnderLine;
            this.tsbTextRim.Checked = MyGraphics.GText.RecordFont[_nCurrentPage].Rim;
            this.tsbTextVertical.Checked = MyGraphics.GText.RecordFont[_nCurrentPage].Vertical;
            // Passes the whole recorded font, so that font's Shading and ShadingStyle pick the
            // checked shadow menu item.
            SetTextShadow(MyGraphics.GText.RecordFont[_nCurrentPage]);
            SetTextEffect(MyGraphics.GText.RecordFont[_nCurrentPage].Effect);
            #endregion Detail

            this._bNeedChangeFont = true;
        }

        /// <summary>
        /// Forwards the font's shading flag and hatch style to the overload below.
        /// </summary>
        private void SetTextShadow(TFont tf)
        {
            this.SetTextShadow(tf.Shading, tf.ShadingStyle);
        }

        /// <summary>
        /// Leaves exactly one item checked for a handled case. Every drop-down item is cleared
        /// first, then None is checked when shading is off, or the item matching the style when it
        /// is on. A style without a case leaves nothing checked.
        /// </summary>
        private void SetTextShadow(bool bShading, WndAPI.HatchStyles hsShadingStyle)
        {
            #region Shadow Menu Items Check State
            foreach (ToolStripMenuItem mn in this.tsbTextShadow.DropDownItems)
            {
                // Each item of the drop-down is cast to ToolStripMenuItem here.
                mn.Checked = false;
            }

            if (!bShading)
            {
                this.tsbTextShadowNone.Checked = true;
            }
            else
            {
                switch (hsShadingStyle)
                {
                    case WndAPI.HatchStyles.Horizontal:
                        this.tsbTextShadowHorizontal.Checked = true;
                        break;
                    case WndAPI.HatchStyles.Vertical:
                        this.tsbTextShadowVertical.Checked = true;
                        break;
                    case WndAPI.HatchStyles.BackwardDiagonal:
                        this.tsbTextShadowBDiagonal.Checked = true;
                        break;
                    case WndAPI.HatchStyles.Cross:
                        this.tsbTextShadowCross.Checked = true;
                        break;
                    case WndAPI.HatchStyles.DiagonalCross:
                        this.tsbTextShadowDiagonalCross.Checked = true;
                        break;
                    case WndAPI.HatchStyles.ForwardDiagonal:
                        this.tsbTextShadowFDiagonal.Checked = true;
                        break;
                }
            }
            #endregion Shadow Menu Items Check State
        }

        /// <summary>
        /// Checks the effect menu item for the given effect after clearing all of the items. A
        /// value without a case leaves every item unchecked.
        /// </summary>
        private void SetTextEffect(TextEffect te)
        {
            #region Effect Menu Items Check State
            foreach (ToolStripMenuItem mn in this.tsbTextEffect.DropDownItems)
            {
                mn.Checked = false;
            }

            switch (te)
            {
                case TextEffect.None:
                    this.tsbTextEffNone.Checked = true;
                    break;
                case TextEffect.Shadow:
                    this.tsbTextEffShadow.Checked = true;
                    break;
                case TextEffect.Outline:
                    this.tsbTextEffOutline.Checked = true;
                    break;
                case TextEffect.Surround:
                    this.tsbTextEffSurround.Checked = true;
                    break;
            }
            #endregion Effect Menu Items Check State
        }

        /// <summary>
        /// Shows a selection's fonts on the toolbar. The list holds the fonts of the selected text:
        /// one font is shown as it is, and several fonts clear each control whose property they do
        /// not share.
        /// </summary>
        private void GText_TextSelectionChangedCallBack(List<TFont> ls)
        {
            // The first two flags are on only when something is selected; the remaining arguments
            // stay the same in both calls.
            if (ls.Count != 0) SetCutCopyPasteState(true, true, false,3);
            else SetCutCopyPasteState(false, false, false, 3);

            if (ls.Count == 0)
            {
            }
            else if (ls.Count == 1)
            {
                // 单个元素时
                this._bNeedChangeFont = false;

                // 改变字体名称
                this.tsbTextFontNameCmb.Text = ls[0].FamilyName;

                // 改变字体大小
                this.tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)ls[0].FontSize);

                // 改变字体属性
                this.tsbTextItalic.Checked = ls[0].Italic;
                // With one font every control is taken straight from ls[0], with the flag held
                // false meanwhile.
                this.tsbTextBold.Checked = ls[0].Bold;
                this.tsbTextUnderLine.Checked = ls[0].UnderLine;
                this.tsbTextRim.Checked = ls[0].Rim;
                SetTextShadow(ls[0].Shading, ls[0].ShadingStyle);
                SetTextEffect(ls[0].Effect);

                _bNeedChangeFont = true;

                // When the text object's size casts to exactly 5, FontSize_ONE is set on the first
                // row of the selection's end paragraph, and also on the start paragraph's first
                // row when the selection spans two or more paragraphs.
                if ((int)_curGText.FontSize == 5)
                {
                    if (_curGText._urSelectedRange.EndParagraphIndex != _curGText._urSelectedRange.StartParagraphIndex)
                    {
                        _curGText.paragraphitem[_curGText._urSelectedRange.EndParagraphIndex]._rowItems[0].FontSize_ONE = true;
                        _curGText.paragraphitem[_curGText._urSelectedRange.StartParagraphIndex]._rowItems[0].FontSize_ONE = true;
                    }
                    else
                        _curGText.paragraphitem[_curGText._urSelectedRange.EndParagraphIndex]._rowItems[0].FontSize_ONE = true;
                }
            }
            else if (ls.Count > 1)
            {
                // 多个元素时

                // 改变字体  
                this._bNeedChangeFont = false;

                // Each later font is compared with the first only. A flag turns false at the first
                // difference and is not tested again for that property.
                TFont tf1 = ls[0];
                TFont tf2 = null;
                bool bNameEqual = true;
                bool bSizeEqual = true;
                bool bItalic = true;
                bool bBold = true;
                bool bUnderLine = true;
                bool bRim = true;
                bool bShading = true;
                bool bEffect = true;
                bool bSuperscript = true;
                bool bSubscript = true;

                // Example: three fonts, all bold, named "A", "A" and "B". bNameEqual turns false
                // at i = 2 and bBold stays true, so the name combo is cleared while the bold
                // button keeps its current state.
                for (int i = 1; i < ls.Count; i++)
                {
                    tf2 = ls[i];
                    if (bNameEqual)
                    {
                        try
                        {
                            if (tf1.FamilyName != tf2.FamilyName)
                            {
                                bNameEqual = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    if (bSizeEqual)
                    {
                        try
                        {
                            if (tf1.FontSize != tf2.FontSize)
                            {
                                bSizeEqual = false;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    if (bItalic)
                    {
                        if (tf1.Italic != tf2.Italic)
                        {
                            bItalic = false;
                        }
                    }
                    if (bBold)
                    {
                        if (tf1.Bold != tf2.Bold)
                        {
                            bBold = false;
                        }
                    }
                    if (bUnderLine)
                    {
                        if (tf1.UnderLine != tf2.UnderLine)
                        {
                            bUnderLine = false;
                        }
                    }
                    if (bRim)
                    {
                        if (tf1.Rim != tf2.Rim)
                        {
                            bRim = false;
                        }
                    }
                    if (bShading)
                    {
                        if (tf1.Shading != tf2.Shading || tf1.ShadingStyle != tf2.ShadingStyle)
                        {
                            bShading = false;
                        }
                    }
                    if (bEffect)
                    {
                        if (tf1.Effect != tf2.Effect)
                        {
                            bEffect = false;
                        }
                    }
                    if (bSuperscript)
                    {
                        if (tf1.Superscript != tf2.Superscript)
                        {
                            bSuperscript = false;
                        }
                    }
                    if (bSubscript)
                    {
                        if (tf1.Subscript != tf2.Subscript)
                        {
                            bSubscript = false;
                        }
                    }

                    // Stops comparing once the nine listed flags are all false; bSubscript is not
                    // part of this test.
                    if (!bNameEqual && !bSizeEqual && !bItalic && !bBold && !bUnderLine && !bRim && !bShading && !bEffect && !bSuperscript)
                    {
                        break;
                    }
                }

                // Only properties that differ are reset here. Properties that agree keep whatever
                // the controls already showed and are not set from tf1.
                if (!bNameEqual)
                {
                    this.tsbTextFontNameCmb.SelectedIndex = -1;
                }
                if (!bSizeEqual)
                {
                    this.tsbTextFontSizeCmb.SelectedIndex = -1;
                }
                if (!bItalic)
                {
                    this.tsbTextItalic.Checked = false;
                }
                if (!bBold)
                {
                    this.tsbTextBold.Checked = false;
                }
                if (!bUnderLine)
                {
                    this.tsbTextUnderLine.Checked = false;
                }
                if (!bRim)
                {
                    this.tsbTextRim.Checked = false;
                }
                if (!bShading)
                {
                    // With shading off, the style argument is ignored and only the None item ends
                    // up checked.
                    this.SetTextShadow(false, WndAPI.HatchStyles.ForwardDiagonal);
                }
                if (!bEffect)
                {
                    // A mixed effect is shown as None.
                    this.SetTextEffect(TextEffect.None);
                }
                if (!bSuperscript)
                {
                    this.tbTextSub.Checked = false;
                }
                if (!bSubscript)
                {
                    this.tbTextSup.Checked = false;
                }
                this._bNeedChangeFont = true;
            }
        }

        /// <summary>
        /// Enables undo and redo on both the menu and the toolbar from the text object's counts; a
        /// count of zero disables that pair.
        /// </summary>
        private void GText_UndoRedoCallBack(int nUndo, int nRedo)
        {
            if (nUndo == 0)
            {
                this.mniEditUndo.Enabled = false;
                this.tsbComUndo.Enabled = false;
            }
            else
            {
                this.mniEditUndo.Enabled = true;
                this.tsbComUndo.Enabled = true;
            }

            if (nRedo == 0)
            {
                this.mniEditRedo.Enabled = false;
                this.tsbComRedo.Enabled = false;
            }
            else
            {
                this.mniEditRedo.Enabled = true;
                this.tsbComRedo.Enabled = true;
            }
        }

        /// <summary>
        /// Absolute values turn a scroll offset that is negative, as AutoScrollPosition reports it,
        /// into a positive ruler origin.
        /// </summary>
        private void GText_ScrollCallBack(Point pt)
        {
            // The ruler's StartPoint is replaced with a new Point each time, not adjusted.
            _ruler.StartPoint = new Point(Math.Abs(pt.X), Math.Abs(pt.Y));
        }

        /// <summary>
        /// Sets up both toolbars, remembers the common toolbar's location, sets the clipboard
        /// buttons from CanPaste, and calls the undo/redo callback with (0, 0) so all four undo and
        /// redo controls start disabled.
        /// </summary>
        public void InitToolBars()
        {
            this.InitTlbTextPro();
            this.InitTlbTools();

            this._ptTlsCommon = this.tlsCommon.Location;
            this.SetCutCopyPasteState(false, false, this.CanPaste());

            this.GText_UndoRedoCallBack(0, 0);
        }

        /// <summary>
        /// Fills the font name combo with the installed families and selects a default. It then
        /// selects the current page's recorded size and copies that size into _fCurrentFontSize.
        /// GText.RecordFont must already hold an entry for _nCurrentPage.
        /// </summary>
        public void InitTlbTextPro()
        {
            this._ptTlsTextPro = this.tlsTextPro.Location;
            this.tsbTextFontNameCmb.Items.Clear();
            foreach (FontFamily ff in System.Drawing.FontFamily.Families)
            {
                // These four families are left out of the list.
                if (ff.Name == "SP Face 1" || ff.Name == "SP Face 2" || ff.Name == "SP Face 3" || ff.Name == "SP Face 4")
                {
                    continue;
                }
                this.tsbTextFontNameCmb.Items.Add(ff.Name);
            }
            if (this.tsbTextFontNameCmb.Items.Count != 0)
            {
                // The default is the Chinese family literal shown, or under English a family taken
                // from the Name of a constructed Arial font. When neither is found, the last
                // family in the list is selected.
                int nDefaultIndex = this.tsbTextFontNameCmb.Items.IndexOf("黑体");
                if (Language == LanguageDef.LAN_EN)
                {
                    nDefaultIndex = this.tsbTextFontNameCmb.Items.IndexOf(new Font("Arial", 9f).Name);
                }
                if (nDefaultIndex >= 0)
                {
                    this.tsbTextFontNameCmb.SelectedIndex = nDefaultIndex;
                }
                else
                {
                    this.tsbTextFontNameCmb.SelectedIndex = this.tsbTextFontNameCmb.Items.Count - 1;
                }
            }

            // Both branches run the same selection; an exception shows a message and returns
            // before _fCurrentFontSize is set.
            if (tsbTextFontSizeCmb.Items.Count > 10)
            {
                try
                {
                    tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)MyGraphics.GText.RecordFont[_nCurrentPage].FontSize);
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
                    tsbTextFontSizeCmb.SelectedIndex = GetSizeIndex(cmbFormat.SelectedIndex, cmbWidth.SelectedIndex, (int)MyGraphics.GText.RecordFont[_nCurrentPage].FontSize);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            _fCurrentFontSize = MyGraphics.GText.RecordFont[_nCurrentPage].FontSize;
        }

        /// <summary>
        /// Stores the tools toolbar location and registers the five drawing-tool buttons in one
        /// group with multi-check turned off.
        /// </summary>
        private void InitTlbTools()
        {
            this._ptTlsTools = this.tlsTools.Location;
            this._ctrlToolStripButtons.CanMultiChecked = false;
            this._ctrlToolStripButtons.Add(this.tsbToolsLine);
            this._ctrlToolStripButtons.Add(this.tsbToolsRectangle);
            this._ctrlToolStripButtons.Add(this.tsbToolsEllipse);
            this._ctrlToolStripButtons.Add(this.tsbToolsFreeLine);
            this._ctrlToolStripButtons.Add(this.tsbToolsPolygon);
        }

        /// <summary>
        /// Turns the five drawing-tool buttons on or off together, along with the page-frame insert
        /// button and its menu item.
        /// </summary>
        private void EnableTools(bool bEnable)
        {
            this.tsbToolsLine.Enabled = bEnable;
            this.tsbToolsRectangle.Enabled = bEnable;
            this.tsbToolsEllipse.Enabled = bEnable;
            this.tsbToolsFreeLine.Enabled = bEnable;
            this.tsbToolsPolygon.Enabled = bEnable;
            tsbInsertPageFrame.Enabled = bEnable;
            mniInsertPageFrame.Enabled = bEnable;
        }

        /// <summary>
        /// Lays out the form after a resize. It hides the preview when the form is narrower than
        /// the preview plus 80 pixels, keeps the splitter at least 240 pixels short of the form
        /// width, and updates the ruler before the client area is repainted.
        /// </summary>
        private void frmMain_SizeChanged(object sender, EventArgs e)
        {
            // Example: with a preview 300 wide, a form 370 wide hides it and a form 380 wide shows
            // it.
            if (this.Width < (pnlPreview.Width + 80))
                pnlPreview.Visible = false;
            else
                pnlPreview.Visible = true;


            // The splitter is only moved right here, never left: a distance already at or above
            // Width - 240 is kept.
            if (this.splForm.SplitterDistance < this.Width - 240)
                this.splForm.SplitterDistance = this.Width - 240;

            // 重新定义缩放后的Rectangle
            this.ResetDestRect();

            Point pt = this.pnlView.AutoScrollPosition;
            pt.X = Math.Abs(pt.X);
            pt.Y = Math.Abs(pt.Y);
            // The ruler is created on the first resize that reaches this point, with the margin
            // copied from _ptMargin.
            if (this._ruler == null)
            {
                this._ruler = new Ruler(this.pnlClient);
                this._ruler.Margin = new Point(this._ptMargin.X, this._ptMargin.Y);
            }
            this._ruler.StartPoint = pt;

            this.pnlClient.Invalidate(); // 重画pnlClient界面
            this.RealignPages();
        }

        /// <summary>
        /// Loads the pending document on the first activation after _bNeedForeLoad was set, then
        /// updates the Caps Lock and Num Lock indicators. A failed load closes the form.
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            if (_bNeedForeLoad)
            {
                // Cleared before loading, so later activations do not load the file again, even if
                // loading fails.
                _bNeedForeLoad = false;

                if (this.LoadFile(_strFullDocPath))
                {
                    // The per-page static arrays below are rebuilt with one slot per loaded page,
                    // so indexing them with _nCurrentPage relies on this count.
                    _nMaxPageCnt = _pageItems.Count;

                    MyGraphics.RowItem.selectauto = null;
                    MyGraphics.RowItem.selectauto = new int[_nMaxPageCnt];
                    Array.Clear(MyGraphics.RowItem.selectauto, 0, MyGraphics.RowItem.selectauto.Length);

                    MyGraphics.GText.repeat_record = null;
                    MyGraphics.GText.repeat_record = new int[_nMaxPageCnt];

                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        // Defaults for pages with no stored values: repeat record 1, digit type 0,
                        // nup count 0 and an empty insert-zero list.
                        MyGraphics.GText.repeat_record[i] = 1;
                    }

                    MyGraphics.GText.DigitTypeRecord = null;
                    MyGraphics.GText.DigitTypeRecord = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++) MyGraphics.GText.DigitTypeRecord[i] = 0;

                    MyGraphics.GText.InsertZeroNum.Clear();   MyGraphics.GText.InsertZeroNum = null;
                    MyGraphics.GText.InsertZeroNum = new List<ArrayList>();
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        ArrayList rpy = new ArrayList();
                        MyGraphics.GText.InsertZeroNum.Add(rpy);
                    }

                    this.InitRecordFont();
                    MyGraphics.GText.nupcountvalue = null;
                    MyGraphics.GText.nupcountvalue = new int[_nMaxPageCnt];
                    for (int i = 0; i < _nMaxPageCnt; i++)
                    {
                        MyGraphics.GText.nupcountvalue[i] = 0;
                    }

                    // Each page's stored values are copied into the static arrays at the slot
                    // given by its Index, so every Index must be below _nMaxPageCnt.
                    foreach (MyGraphics.GPageItem pi in this._pageItems)
                    {
                        MyGraphics.RowItem.selectauto[pi.Index] = pi.IsAuto;
                        MyGraphics.GText.repeat_record[pi.Index] = pi.RepRecord;
                        MyGraphics.GText.DigitTypeRecord[pi.Index] = pi.DigitType;
                        // ArrayList.Clone makes a shallow copy, so the static list and the page's
                        // list can be changed apart.
                        MyGraphics.GText.InsertZeroNum[pi.Index] = (ArrayList)pi.InsertZero.Clone();
                        MyGraphics.GText.nupcountvalue[pi.Index] = pi.NupCount;
                        MyGraphics.GText.RecordFont[pi.Index] = pi.RecordFont;
                    }

                    // The view always opens on the first page once the arrays are filled.
                    _nCurrentPage = 0;
                    MyGraphics.RowItem.currentpage = _nCurrentPage;
                    this.SetCurrentPage(_nCurrentPage);
                }
                else
                {
                    this.Close();
                }
            }

            // 20 and 0x90 are the Windows virtual-key codes for Caps Lock and Num Lock.
            if (WndAPI.GetKeyState(20) > 0)
            {
                this.tslCAP.Enabled = true;
            }
            else
            {
                this.tslCAP.Enabled = false;
            }
            if (WndAPI.GetKeyState(0x90) > 0)
            {
                this.tslNUM.Enabled = true;
            }
            else
            {
                this.tslNUM.Enabled = false;
            }
        }

        /// <summary>
        /// Ends any mouse work in progress when the form loses focus. It clears key and mouse state
        /// and frees the cursor clip. Move and Rotate are cancelled, while a free line or polygon
        /// is finished through the same handlers the mouse would call.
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
                this.SetCursor(-1);
            }
            else if (_job == CurrentJobs.FreeLine)
            {
                // Mouse-down is forced on, and mouse-move is forced on once points were collected,
                // so the simulated left-button release below finishes the free line.
                _bMouseDown = true;
                if (_lsPointTmp.Count > 0) 
                    _bMouseMove = true;
                pnlView_MouseUp(null, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
            else if (_job == CurrentJobs.Polygon)
            {
                // An unfinished polygon is closed as if the user had double-clicked. The double-click
                // handler drops the last entry, so the last vertex is doubled first, as the right
                // click does.
                if (_lsPointTmp.Count > 0)
                    _lsPointTmp.Add(_lsPointTmp[_lsPointTmp.Count - 1]);
                // Both arguments are null, so the double-click handler runs without sender or
                // event data.
                pnlView_MouseDoubleClick(null, null);
            }

            // A drag in progress is dropped and the cursor clip is freed again.
            if (_bBeginDrag)
            {
                this._bBeginDrag = false;
                Cursor.Clip = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Updates the lock-key indicators and moves between pages on PageUp, PageDown, Up and
        /// Down. Each page move keeps _nCurrentPage inside 0 to page count - 1 and gives focus to
        /// the view first.
        /// </summary>
        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.CapsLock)
            {
                Byte[] b1 = BitConverter.GetBytes(WndAPI.GetKeyState(20));
                // The low-order bit of the GetKeyState result is the key's toggle state, so the
                // indicator follows the lock after the press.
                if ((Convert.ToInt16(b1[0]) & 1) == 1)
                {
                    this.tslCAP.Enabled = true;
                }
                else
                {
                    this.tslCAP.Enabled = false;
                }
            }
            else if (e.KeyCode == Keys.NumLock)
            {
                Byte[] b1 = BitConverter.GetBytes(WndAPI.GetKeyState(0x90));
                if ((Convert.ToInt16(b1[0]) & 1) == 1)
                {
                    this.tslNUM.Enabled = true;
                }
                else
                {
                    this.tslNUM.Enabled = false;
                }
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                if (this._nCurrentPage < (_pageItems.Count - 1))
                {
                    this.SetFocus2View();
                    this.SetCurrentPage(_nCurrentPage + 1);
                }
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                if (this._nCurrentPage > 0)
                {
                    this.SetFocus2View();
                    this.SetCurrentPage(_nCurrentPage - 1);
                }
            }else if(e.KeyCode == Keys.Up)
            {
                if(_curGText != null)
                {
                    // Up leaves the page only when the text object has one paragraph, or two
                    // paragraphs with upFirst set; with more paragraphs the key does not change
                    // the page.
                    if(_curGText.paragraphitem.Count == 1 && this._nCurrentPage > 0)
                    {
                        this.SetFocus2View();
                        this.SetCurrentPage(_nCurrentPage - 1);
                    }
                    else if(_curGText.paragraphitem.Count == 2 && upFirst && this._nCurrentPage > 0)
                    {
                        this.SetFocus2View();
                        this.SetCurrentPage(_nCurrentPage - 1);
                    }

                }
            }
            else if(e.KeyCode == Keys.Down)
            {
                if(_curGText != null)
                {
                    // Down mirrors Up, using downFirst and the last page index as its bound.
                    if(_curGText.paragraphitem.Count == 1 && this._nCurrentPage < (this._pageItems.Count - 1))
                    {
                        this.SetFocus2View();
                        this.SetCurrentPage(_nCurrentPage + 1);
                    }
                    else if(_curGText.paragraphitem.Count == 2 && downFirst && this._nCurrentPage < (this._pageItems.Count - 1))
                    {
                        this.SetFocus2View();
                        this.SetCurrentPage(_nCurrentPage + 1);
                    }
                }
            }

        }

        private void frmMain_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Saves the page setup before the form closes, then asks about unsaved changes. A
        /// DialogResult of OK skips the question, a failed save or the Cancel button keeps the form
        /// open, and No closes without saving.
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The settings are written comma-separated in this order: material type as a
                // number, page width, page length, auto length, page direction, the two combo
                // indexes, then the two text box texts.
                string content = ((int)_pgSetup.MaterialType).ToString() + "," + _pgSetup.PageSize.Width.ToString() + "," + _pgSetup.PageSize.Length.ToString()
                + "," + _pgSetup.AutoLength.ToString() + "," + _pgSetup.PageDirection.ToString() +
                "," + this.cb_autoselect.SelectedIndex.ToString() + "," + this.cb_select.SelectedIndex.ToString() + "," + this.tbfirst.Text+"," +this.tbend.Text;
                // Any error while writing the settings is ignored, so closing goes on.
                System.IO.File.WriteAllText(FILE_SETTING_PATH, content, Encoding.Default);
            }
            catch
            {
            }

            if (DialogResult == DialogResult.OK)
            {
                return;
            }
            
            bool bChanged = this.ChangeFile();
            if (bChanged)
            {
                // Starts as Yes, so in a language other than the two handled below the file is
                // saved without asking.
                System.Windows.Forms.DialogResult dlgRet = System.Windows.Forms.DialogResult.Yes;
                if (frmMain.Language == LanguageDef.LAN_CHS)
                {
                    dlgRet = MessageBox.Show(this, "是否保存对当前文件的更改？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                else if (frmMain.Language == LanguageDef.LAN_EN)
                {
                    dlgRet = MessageBox.Show(this, "Save the changes?", "Exclamation", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                }
                

                if (dlgRet == DialogResult.Yes)
                {
                    // A save that returns false keeps the form open.
                    if (!this.SaveFile())
                    {
                        e.Cancel = true;
                    }
                }
                else if (dlgRet == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        #region Treatment of pnlView Begin
        /// <summary>
        /// Paints every page into an off-screen buffer and copies it to the panel in one step. The
        /// transforms map a page point p to p * _fZoom + AutoScrollPosition, because the scale is
        /// prepended after the translation and is applied first.
        /// </summary>
        private void pnlView_Paint(object sender, PaintEventArgs e)
        {
            // Holds the form's lock while painting, so other code that locks the form waits for
            // the paint to finish.
            lock (this)
            {
                try
                {
                    BufferedGraphicsContext bgc = BufferedGraphicsManager.Current;
                    // The BufferedGraphics object is disposed when the using block ends.
                    using (BufferedGraphics bg = bgc.Allocate(e.Graphics, this.pnlView.ClientRectangle))
                    {
                        Graphics graph = bg.Graphics;

                        graph.Clear(this.pnlView.BackColor);
                        graph.SmoothingMode = SmoothingMode.AntiAlias;


                        // Example: with zoom 2 and scroll (-100, 0), a page point at (60, 10) is
                        // drawn at (20, 20).
                        graph.TranslateTransform(this.pnlView.AutoScrollPosition.X, this.pnlView.AutoScrollPosition.Y);
                        graph.ScaleTransform(this._fZoom,this._fZoom);
                        
                        
                        foreach (GPageItem pi in this._pageItems)
                        {
                            pi.Draw(graph);
                        }
                        // Render copies the buffer to e.Graphics; paint errors are only written to
                        // the console.
                        bg.Render();
                    }
                }
                catch (Exception exp)
                {
                    Console.WriteLine(exp.Message);
                }
            }
        }

        /// <summary>
        /// Passes the start of IME composition on to the current text object, if there is one.
        /// </summary>
        void pnlView_ImeStartComposition()
        {
            if (this._curGText != null)
            {
                this._curGText.OnImeStartComposition();
            }
        }

        /// <summary>
        /// Passes the end of IME composition on to the current text object, if there is one.
        /// </summary>
        void pnlView_ImeEndComposition()
        {
            if (this._curGText != null)
            {
                this._curGText.OnImeEndComposition();
            }
        }
        #endregion Treatment of pnlView Begin
    }
}
