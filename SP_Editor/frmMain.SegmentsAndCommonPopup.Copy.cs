/*
 * Removes ranges of label pages from the editor and handles the shared right-click menu actions
 * for text and whole-document formatting. Both page-deletion methods first shrink the per-page
 * tables held as static arrays on RowItem and GText, so they stay index-aligned with the page
 * list. They then remove the GPageItem entries, renumber and move the remaining pages and their
 * graphics upward, pick a new current page and scroll the view to it. The font command walks a
 * chosen page range and applies the toolbar font to each text item, records it per page and
 * reflows with AutoPage; the form is disabled and a progress bar shown until a finally block
 * restores them. The spacing and direction commands open a dialog seeded from the current or first
 * selected text and apply its result back to that text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using ElnoRa;
using SPDATA;
using MyGraphics;
using PrintSetup;
using PageSetup;

namespace SP_Editor
{
	/// <summary>
	/// Summary description for frmMain.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
        #region delete pages

        /// <summary>
        /// Deletes pages from index start up to but not including end, and never leaves zero pages.
        /// Graphics on the following pages move up by the first-to-second page gap times the count,
        /// while page offsets are rebuilt from a per-format pitch table. Example: 5 pages with
        /// start 1 and end 3 deletes 2 and leaves 3.
        /// </summary>
        private void DeleteSegement(int start, int end)
        {

            int nDeleteCount = end - start;

            // Refuses a deletion that would leave no page, before anything is changed; e.g. 3
            // pages with start 0 and end 3 returns at once.
            if ((_nMaxPageCnt - nDeleteCount) <= 0)
            {
                return;
            }
            _nMaxPageCnt -= nDeleteCount;

            // maps counts down from the new page count, so _nMaxPageCnt - maps is the next free
            // slot in each rebuilt table, starting at 0; it is reset after each table so the next
            // one starts at slot 0 again.
            int maps = _nMaxPageCnt;
            #region   delete selectauto
            if (this._nMaxPageCnt > 0) //delete RowItem.selectauto
            {
                int[] bchencan1 = (int[])RowItem.selectauto.Clone();
                RowItem.selectauto = null;
                RowItem.selectauto = new int[this._nMaxPageCnt];
                // Copies the kept entries in order, closing the gap. Traced for 5 entries, start
                // 1, end 3: old 0 goes to slot 0, old 3 to slot 1, old 4 to slot 2. The new array
                // has exactly _nMaxPageCnt slots, so the number of kept entries must not exceed
                // it.
                for (int i = 0; i < bchencan1.Length; i++) //delete select bar
                {
                    if ((i < start) || (i >= end))
                    {
                        RowItem.selectauto[this._nMaxPageCnt - maps] = bchencan1[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            } 
            #endregion

            #region delete  DigitTypeRecord
            if (this._nMaxPageCnt > 0) //delete DigitTypeRecord
            {

                // Same filtered copy as above, applied to the per-page digit type table.
                int[] bchencan2 = (int[])GText.DigitTypeRecord.Clone();
                GText.DigitTypeRecord = null;
                GText.DigitTypeRecord = new int[this._nMaxPageCnt];
                for (int i = 0; i < bchencan2.Length; i++) //delete DigitTypeRecord
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.DigitTypeRecord[this._nMaxPageCnt - maps] = bchencan2[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            } 
            #endregion

            #region delete InsertZeroNum
            if (this._nMaxPageCnt > 0) //delete InsertZeroNum
            {
                // Every entry is copied out before the list is cleared, so the kept ones survive
                // the reset; each kept ArrayList is shallow-cloned again when appended, which
                // keeps their order.
                List<ArrayList> insertZeroNum = new List<ArrayList>(); 
                for (int i = 0; i < GText.InsertZeroNum.Count; i++)
                {
                    insertZeroNum.Add((ArrayList)GText.InsertZeroNum[i].Clone());
                }
                GText.InsertZeroNum.Clear();
                GText.InsertZeroNum = null;
                GText.InsertZeroNum = new List<ArrayList>();
                for (int i = 0; i < insertZeroNum.Count; i++) //delete InsertZeroNum
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.InsertZeroNum.Add((ArrayList)insertZeroNum[i].Clone());
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete repeat_record

            if (_nMaxPageCnt > 0)
            {
                // Same filtered copy for the repeat record table.
                int[] temp4 = (int[])GText.repeat_record.Clone();
                GText.repeat_record = null;
                GText.repeat_record = new int[_nMaxPageCnt];

                for (int i = 0; i < temp4.Length; i++)
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.repeat_record[_nMaxPageCnt - maps] = temp4[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete nupcountvalue

            if (_nMaxPageCnt > 0)
            {
                // Same filtered copy for nupcountvalue.
                int[] temp5 = (int[])GText.nupcountvalue.Clone();
                GText.nupcountvalue = null;
                GText.nupcountvalue = new int[_nMaxPageCnt];

                for (int i = 0; i < temp5.Length; i++)
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.nupcountvalue[_nMaxPageCnt - maps] = temp5[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region set font

            // CutRecordFont is given start on every pass, once per deleted page, rather than the
            // loop index.
            for (int i = start; i < end; i++)
            {
                CutRecordFont(start);
            }
            #endregion

            #region  set new offset page and graphics item

            // Vertical shift for graphics on the following pages: the gap between the first two
            // pages times the count deleted, e.g. a gap of 46 with 2 pages deleted moves them up
            // 92. It is read before RemoveRange, while pages 0 and 1 are still in the list.
            float fOffsetHeight = (((GPageItem)_pageItems[1]).Offset.Y - ((GPageItem)_pageItems[0]).Offset.Y) * nDeleteCount;
            // The first deleted page is held so its Index and Offset can be handed to the page
            // that slides into its place.
            GPageItem gpghg = (GPageItem)_pageItems[start];
            _pageItems.RemoveRange(start, nDeleteCount);
            _pageItems.TrimToSize();
            System.GC.Collect();
            // start past the end means the tail was deleted: the previous page becomes current,
            // or, when no page is left, AddNewPageItem(-1) adds one and it is made current.
            if (start >= _pageItems.Count)
            {
                if (start >= 1)
                {
                    start--;
                    SetCurrentPage(start);
                }
                else
                {
                    start = -1;
                    SetCurrentPage(AddNewPageItem(start));
                }
            }
            else
            {
                // Renumbers the remaining pages from the deleted page's index and restacks them
                // from its offset, each one fDis below the previous.
                int iCurrentIndex = gpghg.Index;
                PointF ptOffset = new PointF();
                ptOffset = gpghg.Offset;
                GPageItem pageItem = null;
                for (int i = start; i < _pageItems.Count; i++)
                {
                    pageItem = (GPageItem)_pageItems[i];
                    pageItem.Index = iCurrentIndex;
                    pageItem.Offset = ptOffset;
                    iCurrentIndex++;
                    float fDis = 0.0f;
                    // fDis is the vertical pitch for the chosen format and width, matched on the
                    // combo boxes' displayed text in Chinese or English. Unlisted widths leave it
                    // 0, so the following pages get the same offset.
                    switch (cmbFormat.SelectedItem.ToString())
                    {
                        case "贴纸":
                        case "Label":
                            {
                                switch (cmbWidth.SelectedItem.ToString())
                                {
                                    case " 6 mm":
                                        fDis = (float)34.0;
                                        break;
                                    case " 9 mm":
                                        fDis = (float)46.0;
                                        break;
                                    case "12 mm":
                                        fDis = (float)58.0;
                                        break;
                                }
                            } break;
                        case "套管":
                        case "Tube":
                            {
                                switch (cmbWidth.SelectedItem.ToString())
                                {
                                    case "Φ 2.0":
                                        fDis = (float)26.0;
                                        break;
                                    case "Φ 3.0":
                                        fDis = (float)30.0;
                                        break;
                                    case "Φ 4.0":
                                        fDis = (float)38.0;
                                        break;
                                    case "Φ 6.0":
                                        fDis = (float)46.0;
                                        break;
                                }
                            } break;
                        case "热缩管":
                        case "Shrink Tube":
                            {
                                fDis = (float)46.0;
                            } break;
                        case "标记条":
                        case "Plate":
                            {
                                switch (cmbWidth.SelectedItem.ToString())
                                {
                                    case "4.0 mm":
                                        fDis = (float)26.0;
                                        break;
                                    case "4.6 mm":
                                        fDis = (float)28.4;
                                        break;
                                    case "9.0 mm":
                                        fDis = (float)46.0;
                                        break;
                                }
                            } break;
                    }
                    // Advances the offset for the next page; the page just handled already took
                    // the previous value.
                    ptOffset.Y += fDis;


                    // Moves every graphic on the page up by fOffsetHeight through whichever
                    // position property its type uses; types not listed here stay where they are.
                    foreach (GBase gb in pageItem.GraphicsItems)
                    {
                        #region update position

                        if (gb.ObjectID == ObjectIDs.goText)
                        {
                            GText tempText = (GText)gb;
                            if (tempText.textalign == TextAlign.Center)
                            {

                                if (tempText.isDline == true)
                                {
                                    #region add
                                    tempText.IsMoveSit = true;
                                    tempText.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - tempText.paragraphitem[0].Width) / 2 + 0.5f - tempText.Position.X - (tempText.paragraphitem[0].Location.X - tempText.Position.X));
                                    tempText.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - tempText.paragraphitem[1].Width) / 2 + 0.5f - tempText.Position.X - (tempText.paragraphitem[1].Location.X - tempText.Position.X));
                                    #endregion
                                }
                            }
                            else if (tempText.textalign == TextAlign.Left)
                            {
                                if (tempText.isDline == true)
                                {
                                    #region add
                                    // Left-aligned two-line text needs no centring shift, so both
                                    // line offsets are cleared; right-aligned text keeps its
                                    // values.
                                    tempText.doublelineOffsetWidth[0] = 0;
                                    tempText.doublelineOffsetWidth[1] = 0;
                                    #endregion
                                }
                            }
                            // Position is an integer Point, so the shifted Y is truncated, while
                            // PageOffset keeps the fractional value.
                            tempText.Position = new Point(tempText.Position.X, (int)(tempText.Position.Y - fOffsetHeight));
                            tempText.PageOffset = new PointF(tempText.PageOffset.X, tempText.PageOffset.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goBarbolas)
                        {
                            // Moved through the Location it has as a GSigns.
                            GBarbolas tempBar = (GBarbolas)gb;
                            ((GSigns)tempBar).Location = new PointF(((GSigns)tempBar).Location.X, ((GSigns)tempBar).Location.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goFrame)
                        {
                            PageFrame tempFrame = (PageFrame)(gb);
                            tempFrame.Position = new PointF(tempFrame.Position.X, tempFrame.Position.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goImage)
                        {
                            GImage tempImage = (GImage)gb;
                            tempImage.Location = new PointF(tempImage.Location.X, tempImage.Location.Y - fOffsetHeight);
                        }

                        else if (gb.ObjectID == ObjectIDs.goAlphaNumeric)
                        {
                            GSigns tempNumeric = (GSigns)gb;
                            tempNumeric.Location = new PointF(tempNumeric.Location.X, tempNumeric.Location.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goEllipse)
                        {
                            GEllipse tempEllipse = (GEllipse)gb;
                            tempEllipse.Position = new PointF(tempEllipse.Position.X, tempEllipse.Position.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goFreeLine)
                        {
                            GFreeLine tempFreeLine = (GFreeLine)gb;
                            tempFreeLine.Location = new PointF(tempFreeLine.Location.X, tempFreeLine.Location.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goRectangle)
                        {
                            GRectangle tempRect = (GRectangle)gb;
                            tempRect.Position = new PointF(tempRect.Position.X, tempRect.Position.Y - fOffsetHeight);
                        }
                        else if (gb.ObjectID == ObjectIDs.goLine)
                        {
                            MyGraphics.Line tempLine = (MyGraphics.Line)gb;
                            // Both end points are integer Points and are truncated after the
                            // shift.
                            tempLine.FirstPoint = new Point(tempLine.FirstPoint.X, (int)(tempLine.FirstPoint.Y - fOffsetHeight));
                            tempLine.SecondPoint = new Point(tempLine.SecondPoint.X, (int)(tempLine.SecondPoint.Y - fOffsetHeight));
                        }
                        else if (gb.ObjectID == ObjectIDs.goPolygon)
                        {
                            // Moved through the Location it has as a GFreeLine.
                            GPolygon tempPolygon = (GPolygon)(gb);
                            ((GFreeLine)tempPolygon).Location = new PointF(((GFreeLine)tempPolygon).Location.X, ((GFreeLine)tempPolygon).Location.Y - fOffsetHeight);
                        }

                        #endregion
                    }
                }
                // Shows the page that now sits at the deleted range's first index.
                SetCurrentPage(start);
            }
            Point aScrollPoint = new Point();

            // Scrolls so the current page's top-left is at the view origin; AutoScrollPosition is
            // assigned positive coordinates.
            aScrollPoint.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
            aScrollPoint.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
            this.pnlView.AutoScrollPosition = aScrollPoint;
            pnlView.Invalidate();
            #endregion
        }


        /// <summary>
        /// Deletes pages from start up to but not including end and keeps at least one page,
        /// rebuilding the page list from copies instead of moving pages in place. Only text and
        /// GBarbolas items on the moved pages are shifted; afterwards the count, tables and list
        /// all hold _nMaxPageCnt entries, numbered from 0.
        /// </summary>
        private void DeleteSegement1(int start, int end)//use for all delete 
        {

            int nDeleteCount = end - start;

            // The count is lowered before the empty check; deleting every page puts it back and
            // returns with nothing deleted.
            _nMaxPageCnt -= nDeleteCount;

            // maps plays the same slot-counting role as in DeleteSegement.
            int maps = _nMaxPageCnt;
            if (_nMaxPageCnt <= 0)
            {
                _nMaxPageCnt += nDeleteCount;
                return;
            }
            #region   delete selectauto
            // Each table below is trimmed exactly as in DeleteSegement: kept entries copied in
            // order into an array of the new length.
            if (this._nMaxPageCnt > 0) //delete RowItem.selectauto
            {
                int[] temp = (int[])RowItem.selectauto.Clone();
                RowItem.selectauto = null;
                RowItem.selectauto = new int[this._nMaxPageCnt];
                for (int i = 0; i < temp.Length; i++) //delete select bar
                {
                    if ((i < start) || (i >= end))
                    {
                        RowItem.selectauto[this._nMaxPageCnt - maps] = temp[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete  DigitTypeRecord
            if (this._nMaxPageCnt > 0) //delete DigitTypeRecord
            {
                int[] temp2 = (int[])GText.DigitTypeRecord.Clone();
                GText.DigitTypeRecord = null;
                GText.DigitTypeRecord = new int[this._nMaxPageCnt];
                for (int i = 0; i < temp2.Length; i++) //delete DigitTypeRecord
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.DigitTypeRecord[this._nMaxPageCnt - maps] = temp2[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete InsertZeroNum
            if (this._nMaxPageCnt > 0) //delete InsertZeroNum
            {

                List<ArrayList> insertZeroNum = new List<ArrayList>();
                for (int i = 0; i < GText.InsertZeroNum.Count; i++)
                {
                    insertZeroNum.Add((ArrayList)GText.InsertZeroNum[i].Clone());
                }
                GText.InsertZeroNum.Clear();
                GText.InsertZeroNum = null;
                GText.InsertZeroNum = new List<ArrayList>();
                for (int i = 0; i < insertZeroNum.Count; i++) //delete InsertZeroNum
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.InsertZeroNum.Add((ArrayList)insertZeroNum[i].Clone());
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete repeat_record

            if (_nMaxPageCnt > 0)
            {
                int[] temp4 = (int[])GText.repeat_record.Clone();
                GText.repeat_record = null;
                GText.repeat_record = new int[_nMaxPageCnt];

                for (int i = 0; i < temp4.Length; i++)
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.repeat_record[_nMaxPageCnt - maps] = temp4[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region delete nupcountvalue

            if (_nMaxPageCnt > 0)
            {
                int[] temp5 = (int[])GText.nupcountvalue.Clone();
                GText.nupcountvalue = null;
                GText.nupcountvalue = new int[_nMaxPageCnt];

                for (int i = 0; i < temp5.Length; i++)
                {
                    if ((i < start) || (i >= end))
                    {
                        GText.nupcountvalue[_nMaxPageCnt - maps] = temp5[i];
                        maps--;
                    }
                }
                maps = _nMaxPageCnt;
            }
            #endregion

            #region set font

            for (int i = start; i < end; i++)
            {
                CutRecordFont(start);
            }
            #endregion

            #region  set new offset page and graphics item

            int nStartIndex = (int)start;
            float fOffsetHeight = 0.0f;
            ArrayList tempPageItems = new ArrayList();
            // Pages before end are reused as they are; each page from end on is replaced by a Copy
            // shifted up by the real gap between page end and page start, so uneven spacing is
            // followed. E.g. offsets 0, 50, 100, 150, 200 with start 1 and end 3: gap 150 - 50 =
            // 100, so the last two pages land at 50 and 100.
            for (int i = 0; i < _pageItems.Count; i++)
            {
                if (i >= end)
                {
                    GPageItem tempItem = ((GPageItem)_pageItems[i]).Copy();
                    // _pageItems[end] exists whenever this branch runs, because i >= end and i <
                    // Count.
                    fOffsetHeight = ((GPageItem)_pageItems[end]).Offset.Y - ((GPageItem)_pageItems[start]).Offset.Y;
                    tempItem.Offset = new PointF(tempItem.Offset.X, tempItem.Offset.Y - fOffsetHeight);
                    foreach (GBase gb in tempItem.GraphicsItems)
                    {
                        if (gb.ObjectID == ObjectIDs.goText)
                        {
                            GText tempText = (GText)gb;
                            // Text takes the page's new offset directly as PageOffset, and its
                            // Position moves by the same gap, truncated to int.
                            tempText.PageOffset = tempItem.Offset;
                            tempText.Position = new Point(tempText.Position.X, (int)(tempText.Position.Y - fOffsetHeight));
                        }
                        else if (gb.ObjectID == ObjectIDs.goBarbolas)
                        {
                            GBarbolas tempBar = (GBarbolas)gb;
                            ((GSigns)tempBar).Location = new PointF(((GSigns)tempBar).Location.X, ((GSigns)tempBar).Location.Y - fOffsetHeight);
                        }
                    }
                    tempPageItems.Add(tempItem);
                }
                else
                {
                    tempPageItems.Add((GPageItem)_pageItems[i]);
                }
            }
            // The old list is emptied; tempPageItems still holds every page, including the ones
            // being deleted.
            this._pageItems.Clear();

            // Removing at start once per deleted page drops the whole range, since each removal
            // shifts the next page into that slot.
            for (int i = start; i < end; i++)
            {
                tempPageItems.RemoveAt(start);
            }

            // Only the first _nMaxPageCnt pages go back, each renumbered to its position, so Index
            // runs 0 to n-1 afterwards; tempPageItems must hold at least that many.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                GPageItem tempItem = (GPageItem)tempPageItems[i];
                tempItem.Index = i;
                this._pageItems.Add(tempItem);
            }
            int currentpage = 0;
            // If the deleted range reached the end, the new last page becomes current; otherwise
            // the page now at start does. E.g. 5 pages with start 3 and end 5 leaves 3 pages and
            // page 2 current.
            if (nStartIndex >= _nMaxPageCnt)
            {
                this.SetCurrentPage(_nMaxPageCnt - 1);
                currentpage = _nMaxPageCnt - 1;
            }
            else
            {
                this.SetCurrentPage(nStartIndex);
                currentpage = nStartIndex;
            }

            // AutoPage runs from the current page and RealignText follows before the view scrolls
            // to the chosen page.
            AutoPage(_nCurrentPage);
            RealignText();
            Point aScrollPoint = new Point();
            aScrollPoint.X = (int)((GPageItem)_pageItems[currentpage]).Offset.X;
            aScrollPoint.Y = (int)((GPageItem)_pageItems[currentpage]).Offset.Y;
            pnlView.AutoScrollPosition = aScrollPoint;
            #endregion
        }


        #endregion
        private void popTextDelete_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Opens the direction dialog seeded from the current text's vertical settings and applies
        /// the choice back to that text; without a current text nothing happens.
        /// </summary>
        private void popTextDirection_Click(object sender, System.EventArgs e)
        {
            if (this._curGText == null)
                return;
            frmTextDirection dlg = new frmTextDirection();
            dlg.VerticalText = _curGText.VerticalText;
            dlg.VerticalType = _curGText.VerticalType;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                // If SetDirection throws, its message is shown and the toolbar button is left
                // unchanged.
                try
                {
                    _curGText.SetDirection(dlg.VerticalText, dlg.VerticalType);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
                // _bNeedChangeFont is false only while the toolbar's vertical button is set to
                // mirror the dialog, and is true again right after.
                _bNeedChangeFont = false;
                tsbTextVertical.Checked = dlg.VerticalText;
                _bNeedChangeFont = true;
            }

        }

        /// <summary>
        /// Reuses the main menu's insert-symbol handler with a null sender and arguments, only when
        /// a text item is current.
        /// </summary>
        private void popTextSymbol_Click(object sender, System.EventArgs e)
        {
            if (this._curGText == null)
                return;
            this.mniInsertSymbol_Click(null, null);
        }

        /// <summary>
        /// Switches to the selection tool through the toolbar button's own handler.
        /// </summary>
        private void popTextSelect_Click(object sender, System.EventArgs e)
        {
            this.tsbToolsSelect_Click(null, null);
        }

        private void popCommon_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        #region 公共设置

        /// <summary>
        /// Applies the toolbar font to each text item on a page range chosen by the clicked item:
        /// all pages by default, only the current page for popComFontCurrent, or each page after it
        /// for popComFontBack. nDispStyle (0, 1 or 3) passes the same choice to CheckSupSub and
        /// CheckVDouble.
        /// </summary>
        private void popComFontItem_Click(object sender, System.EventArgs e)
        {
            int start = 0, end = _pageItems.Count - 1, nDispStyle = 0;
            if (sender == this.popComFontCurrent)
            {
                start = end = _nCurrentPage;
                nDispStyle = 1;
            }
            else if (sender == this.popComFontBack)
            {
                start = _nCurrentPage + 1;
                nDispStyle = 3;
            }

            // An empty range ends here: popComFontBack on the last page gives start = end + 1, and
            // a document with no pages gives end = -1.
            if (start > end) return;

            // Effects are refused when CheckSupSub reports superscript or subscript in the range.
            // Messages exist only for Chinese and for language value 0; any other language returns
            // without one.
            if (CheckSupSub(nDispStyle))
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else if ((int)Language == 0)
                {
                    MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // For two-line text, the size typed in the size combo must not exceed what
            // GetMaxFontSize allows for two lines across the page width; both are compared as
            // ints.
            if (CheckVDouble(nDispStyle))
            {
                if ((int)GetMaxFontSize(2, (int)_pgSetup.PageSize.Width) < (int)GetRecordFontSize(tsbTextFontSizeCmb.Text))
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        MessageBox.Show(this, "双行不允许设置此字号！", "错误", MessageBoxButtons.OK);
                    }
                    else if ((int)Language == 0)
                    {
                        MessageBox.Show(this, "Character size exceeds limit!", "Error", MessageBoxButtons.OK);
                    }
                    return;
                }
            }

            TFont currentFonts = CurrentFont();
            GText aText = null;

            GetRowCountSet();
            // The current page is saved so the finally block can return to it after AutoPage has
            // run on each page.
            int savepage = _nCurrentPage;
            int count = end - start + 1;
            this.labProgress.Visible = true;
            label17.Visible = true;

            this.panel5.Visible = true;
            this.progressBar1.Value = 1;
            this.progressBar1.Visible = true;
            this.progressBar1.Maximum = count;
            // The form is disabled for the run and re-enabled in finally, which also runs on the
            // early returns inside the loop.
            this.Enabled = false;

            try
            {
                for (int i = start; i <= end; i++)
                {
                    // Value must stay within Maximum, which is count, so page indices above count
                    // are not shown on the bar. E.g. 10 pages, current page 2, popComFontBack:
                    // start 3, end 9, count 7; indices 8 and 9 leave the bar at 7.
                    if (i <= count)
                    {
                        this.progressBar1.Value = i;
                    }
                    // Shows pages done so far, starting at 0/count; Update repaints the labels at
                    // once because the loop keeps the UI thread busy.
                    this.labProgress.Text = (i - start).ToString() + "/" + count.ToString();
                    label17.Update();
                    labProgress.Update();
                    GPageItem page = (GPageItem)_pageItems[i];
                    Region rgn = new Region(Rectangle.Empty);
                    foreach (GBase gb in page.GraphicsItems)
                    {
                        if (gb.ObjectID == ObjectIDs.goText)
                        {
                            aText = (GText)gb;
                            rgn.Union(aText.GetRgn());

                            // The font takes each text's own vertical settings, so the text's
                            // direction is kept rather than taken from the toolbar font.
                            currentFonts.Vertical = aText.VerticalText;
                            currentFonts.VerticalType = aText.VerticalType;
                            try
                            {
                                try
                                {
                                    // Moving into size 5 from another size lowers the second line
                                    // of a two-line text by 3; moving out of size 5 raises it by
                                    // 3. Both checks read the text's size before SetFont changes
                                    // it.
                                    if (aText.isDline == true && aText.FontSize != 5d && currentFonts.FontSize == 5d)
                                    {
                                        Point offload = new Point();
                                        offload = aText.paragraphitem[1].Location;
                                        offload.Offset(0, 3);
                                        aText.paragraphitem[1].Location = offload;
                                    }

                                    if (aText.isDline == true && aText.FontSize == 5d && currentFonts.FontSize != 5d)
                                    {
                                        Point offload = new Point();
                                        offload = aText.paragraphitem[1].Location;
                                        offload.Offset(0, -3);
                                        aText.paragraphitem[1].Location = offload;
                                    }

                                    aText.SetFont(currentFonts, false, i);

                                    // The same font object is recorded under page i for every text
                                    // item on that page.
                                    GText.RecordFont[i] = currentFonts;
                                }
                                catch (Exception ex)
                                {
                                    // Any failure while setting the font shows its message and
                                    // ends the whole run; finally still restores the page and
                                    // controls, but the closing scroll below is skipped.
                                    MessageBox.Show(ex.Message);
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                DialogResult res = DialogResult.OK;
                                if (Language == LanguageDef.LAN_CHS)
                                {
                                    res = MessageBox.Show(this, ex.Message + " 是否继续？", "错误", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                }
                                else if ((int)Language == 0)
                                {
                                    res = MessageBox.Show(this, ex.Message + "  Yes or No?", "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                }
                                if (res == DialogResult.No)
                                {
                                    GText_FontCallBack(aText.CurrentFont);
                                    return;
                                }
                                continue;
                            }
                            rgn.Union(aText.GetRgn());
                        }
                    }
                    // After each page its length is updated and AutoPage reflows from page i; if
                    // that fails, GText_FontCallBack gets the font of the last text handled and
                    // the run stops.
                    UpdataPageLen();
                    if (!AutoPage(i))
                    {
                        GText_FontCallBack(aText.CurrentFont);
                        return;
                    }
                }

            }
            catch (Exception ex)
            {
                if (Language == LanguageDef.LAN_CHS)
                {
                    MessageBox.Show(this, ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if ((int)Language == 0)
                {
                    MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                // Runs on every exit, returning to the saved page and hiding the progress
                // controls.
                SetCurrentPage(savepage);
                this.labProgress.Visible = false;
                label17.Visible = false;
                this.panel5.Visible = false;
                this.progressBar1.Visible = false;
                this.Enabled = true;
            }
            // Reached only when the loop finishes or the outer handler has caught an exception;
            // scrolls back to the current page and repaints.
            Point aScrollPoint = new Point();
            aScrollPoint.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
            aScrollPoint.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
            this.pnlView.AutoScrollPosition = aScrollPoint;
            pnlView.Invalidate();
        }

        #region Rectangle Rgn
        /// <summary>
        /// Returns 1 when rf2's top-left corner lies in rf1, otherwise -1; rf2's size is not
        /// checked. Contains counts the left and top edges but not the right and bottom, so rf1 (0,
        /// 0, 10, 10) gives 1 for location (0, 0) and -1 for (10, 5).
        /// </summary>
        private int GetRectState(RectangleF rf1, RectangleF rf2)
        {
            if (rf1.Contains(rf2.Location))
            {
                return 1;
            }
            return -1;
        }
        #endregion


        #region row space
        /// <summary>
        /// Opens the spacing dialog for the first selected item, which must be a GText or the cast
        /// throws, and applies the result to that text alone.
        /// </summary>
        private void popComRowSpacing_Click(object sender, System.EventArgs e)
        {
            if (_selectedItems.Count == 0)
                return;

            frmSpacing frmSpacing = new frmSpacing();
            if (Language == LanguageDef.LAN_CHS)
            {
                frmSpacing.Caption = "行距";
            }
            else if ((int)Language == 0)
            {
                frmSpacing.Caption = "Row Space";
            }

            GText text = (GText)_selectedItems[0];
            frmSpacing.Spacing = text.GetRowSpacing();

            if (frmSpacing.ShowDialog(this) == DialogResult.OK)
            {
                // DoEvents lets pending messages, such as the repaint after the dialog closes, run
                // before the spacing change.
                Application.DoEvents();
                if (frmSpacing.Spacing.Valid)
                {
                    // A Scale of -1 means an absolute Value was entered and is applied with the
                    // first argument true; any other Scale is applied as a scale with it false.
                    if (frmSpacing.Spacing.Scale == -1)
                        text.SetRowSpacingAll(true, frmSpacing.Spacing.Value);
                    else
                        text.SetRowSpacingAll(false, frmSpacing.Spacing.Scale);
                }
            }
        }
        #endregion

        #region  textJust

        /// <summary>
        /// Same flow as the row spacing command, for character spacing: seeded from
        /// GetTextJustification, and only Value is applied; an exception from
        /// SetTextJustificationAll is shown as a message.
        /// </summary>
        private void popComTextJust_Click(object sender, System.EventArgs e)
        {
            if (_selectedItems.Count == 0)
                return;

            frmSpacing frmSpacing = new frmSpacing();
            if (Language == LanguageDef.LAN_CHS)
            {
                frmSpacing.Caption = "字符间距";
            }
            else if ((int)Language == 0)
            {
                frmSpacing.Caption = "Character Space";
            }

            GText text = (GText)_selectedItems[0];
            frmSpacing.Spacing = text.GetTextJustification();

            if (frmSpacing.ShowDialog(this) == DialogResult.OK)
            {
                Application.DoEvents();
                if (frmSpacing.Spacing.Valid)
                {
                    try
                    {
                        text.SetTextJustificationAll(frmSpacing.Spacing.Value);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }

                }
            }
        }
        #endregion
          
        #endregion

    }

}
