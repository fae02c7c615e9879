/*
 * Applies page-level edits on the main form: left or center text alignment over a chosen span of
 * pages, inserting a blank page, copying frames and text formatting from the current page onto
 * later pages, and zero-padding the serial numbers in the current text to a target width. Pages
 * live in _pageItems in page order, and several static arrays on MyGraphics.RowItem and
 * MyGraphics.GText hold one entry per page, so any change to the page list must grow and shift
 * those arrays in step. Number edits work through the current GText's caret (_ciCurrent),
 * selection (_urSelectedRange) and serial-number ranges (_lsSNRange), and then the view panel is
 * invalidated to repaint. The DigitType_Bel flag lets code set the numbering combo box without
 * re-running its handler. Small lookup helpers at the end turn combo-box choices and font-size
 * labels into numeric indexes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO.Compression;
using System.Collections;

using MyGraphics;
using ElnoRa;
using SPDATA;
using PrintSetup;



namespace SP_Editor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Upper bound of the 1-based range that getzijuindex accepts; any size above it maps to
        /// index 0 there.
        /// </summary>
        private const int DEFAULT_PAGE_LENGTH = 20;
        /// <summary>
        /// Scrollable surface the pages are drawn on; every handler invalidates it after changing
        /// items, and InsertPage also scrolls it to the new page.
        /// </summary>
        private CustomPanel pnlView;

        /// <summary>
        /// Scope selector for the alignment handlers: index 0 visits every page, 1 only the current
        /// page, and 2 the current page through the last; any other index changes nothing.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_decorate;

        /// <summary>
        /// Numbering mode for the current text's serial numbers: index 0 removes zeros added
        /// earlier, index 1 pads numbers with zeros up to the digit count of NupCount_Value, and
        /// every index other than 0 stores the difference between NupCount_Value and the number
        /// found in the text.
        /// </summary>
        private System.Windows.Forms.ComboBox cb_numtype;

        /// <summary>
        /// Target start number; its digit count decides how many zeros are inserted, and its value
        /// minus the found number, plus one, is stored for the page.
        /// </summary>
        private System.Windows.Forms.NumericUpDown NupCount_Value;

        #region início de funções

        #region Funções Gerais

        /// <summary>
        /// Page settings from which each page made by InsertPage gets its own Clone().
        /// </summary>
        public PageSetup.PageSetupInfo _pgSetup;

        /// <summary>
        /// Text object holding the caret; the alignment and numbering handlers return at once while
        /// it is null.
        /// </summary>
        private GText _curGText;
        /// <summary>
        /// GPageItem objects in page order; the list position is the page index used by the static
        /// per-page arrays, and InsertPage renumbers each later page's Index after an insertion.
        /// </summary>
        private ArrayList _pageItems;
        /// <summary>
        /// Index of the current page, used both into _pageItems and into the per-page arrays.
        /// </summary>
        private int _nCurrentPage;

        /// <summary>
        /// Zoom factor passed to each page frame copied onto later pages.
        /// </summary>
        private float _fZoom;
        /// <summary>
        /// Page count that sizes the per-page arrays; InsertPage raises it before rebuilding them,
        /// and popSetFollowingSection_Click uses it as the end of its page loop.
        /// </summary>
        private int _nMaxPageCnt;

        /// <summary>
        /// Re-entry guard for cb_numtype_SelectedIndexChanged: the handler acts only while it is
        /// true, and code that sets the combo box itself clears it first and sets it again
        /// afterwards.
        /// </summary>
        private bool DigitType_Bel;

        #endregion


        /// <summary>
        /// Sets left alignment on every text and formula item of the pages picked by cb_decorate,
        /// skipping pages whose selectauto entry is nonzero. Formula items are cast to GText and
        /// handled the same way. Nothing happens unless a text is current, although the change
        /// reaches items other than the current one.
        /// </summary>
        private void tsbTextLeft_Click(object sender, EventArgs e)
        {
            if (_curGText == null) { return; }

            switch (this.cb_decorate.SelectedIndex)
            {
                case 0: //整册装饰
                    // Whole span: pages 0 through _pageItems.Count - 1, each also used as an index
                    // into selectauto, so that array must be at least as long as the page list.
                    for (int n = 0; n < _pageItems.Count; n++)
                    {
                        // A nonzero selectauto entry leaves that page's alignment untouched.
                        if (MyGraphics.RowItem.selectauto[n] == 0)
                        {
                            GPageItem pItem = (GPageItem)_pageItems[n];
                            foreach (GBase p in pItem.GraphicsItems)
                            {
                                // Only text and formula items change; frames, images, shapes and
                                // lines on the page are not touched.
                                if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                                {
                                    GText gt = (GText)p;
                                    gt.SetTextAlign(TextAlign.Left);
                                }
                            }
                        }
                    }
                    break;
                case 1: //本页装饰
                    // Current page only, still gated by its own selectauto entry.
                    if (MyGraphics.RowItem.selectauto[_nCurrentPage] == 0)
                    {
                        GPageItem pItem = (GPageItem)_pageItems[_nCurrentPage];
                        foreach (GBase p in pItem.GraphicsItems)
                        {
                            if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                            {
                                GText gt = (GText)p;
                                gt.SetTextAlign(TextAlign.Left);
                            }
                        }
                    }
                    break;
                case 2: //续后装饰
                    // From the current page to the end; earlier pages keep their alignment.
                    // Example: with 5 pages and page 2 current, pages 2, 3 and 4 are visited.
                    for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                    {
                        if (MyGraphics.RowItem.selectauto[i] == 0)
                        {
                            GPageItem pItem = (GPageItem)_pageItems[i];
                            foreach (GBase p in pItem.GraphicsItems)
                            {
                                if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                                {
                                    GText gt = (GText)p;
                                    gt.SetTextAlign(TextAlign.Left);
                                }
                            }
                        }
                    }
                    break;
            }

            // Gives the caret back to the edited text so typing can continue after the change,
            // then repaints all pages.
            if (_curGText != null)
                _curGText.ReFocus();
            pnlView.Invalidate();
        }

        /// <summary>
        /// Same page scopes and selectauto skipping as tsbTextLeft_Click, applying center alignment
        /// instead.
        /// </summary>
        private void tsbTextCenter_Click(object sender, EventArgs e)
        {
            if (_curGText == null) { return; }
            

            switch (this.cb_decorate.SelectedIndex)
            {
                case 0: //整册装饰
                    for (int n = 0; n < _pageItems.Count; n++)
                    {
                        if (MyGraphics.RowItem.selectauto[n] == 0)
                        {
                            GPageItem pItem = (GPageItem)_pageItems[n];
                            foreach (GBase p in pItem.GraphicsItems)
                            {
                                if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                                {
                                    GText gt = (GText)p;
                                    gt.SetTextAlign(TextAlign.Center);
                                }
                            }
                        }
                    }
                    break;
                case 1: //本页装饰
                    if (MyGraphics.RowItem.selectauto[_nCurrentPage] == 0)
                    {
                        GPageItem pItem = (GPageItem)_pageItems[_nCurrentPage];
                        foreach (GBase p in pItem.GraphicsItems)
                        {
                            if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                            {
                                GText gt = (GText)p;
                                gt.SetTextAlign(TextAlign.Center);
                            }
                        }
                    }
                    break;
                case 2: //续后装饰
                    for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                    {
                        if (MyGraphics.RowItem.selectauto[i] == 0)
                        {
                            GPageItem pItem = (GPageItem)_pageItems[i];
                            foreach (GBase p in pItem.GraphicsItems)
                            {
                                if (p.ObjectID == ObjectIDs.GText || p.ObjectID == ObjectIDs.GFormula)
                                {
                                    GText gt = (GText)p;
                                    gt.SetTextAlign(TextAlign.Center);
                                }
                            }
                        }
                    }
                    break;
            }

            if (_curGText != null)
                _curGText.ReFocus();
            pnlView.Invalidate();
        }

        /// <summary>
        /// Adds a blank page at the current position and pushes that page and every later one down
        /// by one page step. First the per-page static arrays grow by one slot at index, then the
        /// new GPageItem goes into _pageItems at _nCurrentPage, then each following page and all
        /// its graphics items are shifted, and finally the new page becomes current and is scrolled
        /// into view. The caller popTextInsert_Click passes _nCurrentPage, so the new array slot
        /// and the new list entry share one index.
        /// </summary>
        private void InsertPage(int index)
        {
            // The vertical distance between consecutive pages is one page height plus the margin,
            // as the pages are laid out, so a document of one page has it too.
            float offsetY = _ptMargin.Y + ((GPageItem)_pageItems[0]).Size.Height;
            // Raised first because each rebuild below allocates the new count and reads the old
            // array only at positions up to that count minus one.
            this._nMaxPageCnt++;

            #region 插入页前的准备工作

            // Rebuild with one extra slot: entries before index stay, entries from index on move
            // up by one, and the new slot copies the old entry at index. Example: old [a, b, c]
            // with index 1 becomes [a, b, b, c]. index must name an existing page so the copied
            // slot has a source.
            int[] selectauto_tem = (int[])MyGraphics.RowItem.selectauto.Clone();
            MyGraphics.RowItem.selectauto = null;
            MyGraphics.RowItem.selectauto = new int[this._nMaxPageCnt];
            for (int i = 0; i < this._nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    MyGraphics.RowItem.selectauto[i] = selectauto_tem[i - 1];
                }
                else if (i < index)
                {
                    MyGraphics.RowItem.selectauto[i] = selectauto_tem[i];
                }
                else
                {
                    MyGraphics.RowItem.selectauto[i] = selectauto_tem[index];
                }
            }

            // Same shift-and-duplicate rebuild for repeat_record, so the new page starts with the
            // setting of the page it is inserted before.
            int[] repeattemp = (int[])MyGraphics.GText.repeat_record.Clone();
            MyGraphics.GText.repeat_record = null;
            MyGraphics.GText.repeat_record = new int[this._nMaxPageCnt];
            for (int i = 0; i < this._nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    MyGraphics.GText.repeat_record[i] = repeattemp[i - 1];
                }
                else if (i < index)
                {
                    MyGraphics.GText.repeat_record[i] = repeattemp[i];
                }
                else
                {
                    MyGraphics.GText.repeat_record[i] = repeattemp[index];
                }
            }

            // Same shift, except the new page's numbering-type slot starts at 0 instead of copying
            // its neighbour.
            int[] DigitTypeTem = (int[])MyGraphics.GText.DigitTypeRecord.Clone();
            MyGraphics.GText.DigitTypeRecord = null;
            MyGraphics.GText.DigitTypeRecord = new int[this._nMaxPageCnt];
            for (int i = 0; i < this._nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    MyGraphics.GText.DigitTypeRecord[i] = DigitTypeTem[i - 1];
                }
                else if (i < index)
                {
                    MyGraphics.GText.DigitTypeRecord[i] = DigitTypeTem[i];
                }
                else
                {
                    MyGraphics.GText.DigitTypeRecord[i] = 0;
                }
            }

            // InsertZeroNum holds one two-entry list per page, counting zeros added to each of the
            // two serial-number ranges; the new page starts with none, and Insert shifts the later
            // pages itself.
            ArrayList insertzero = new ArrayList();
            insertzero.Add(0);
            insertzero.Add(0);
            MyGraphics.GText.InsertZeroNum.Insert(index, insertzero);


            // Same shift-and-duplicate rebuild for the per-page number offset.
            int[] NupCountTem = (int[])MyGraphics.GText.nupcountvalue.Clone();
            MyGraphics.GText.nupcountvalue = null;
            MyGraphics.GText.nupcountvalue = new int[this._nMaxPageCnt];
            for (int i = 0; i < this._nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    MyGraphics.GText.nupcountvalue[i] = NupCountTem[i - 1];
                }
                else if (i < index)
                {
                    MyGraphics.GText.nupcountvalue[i] = NupCountTem[i];
                }
                else
                {
                    MyGraphics.GText.nupcountvalue[i] = NupCountTem[index];
                }
            }

            // Same index as the array rebuilds above, so the font record takes its new slot at the
            // same position.
            InsertRecordFont(index, 0);

            #endregion

            // Current page before insertion; the new page takes over its Offset, so it appears
            // exactly where that page was.
            GPageItem curPageItem = (GPageItem)_pageItems[_nCurrentPage];
            GPageItem moveItem = null;

            GPageItem pItem = new GPageItem();
            pItem.Parent = pnlView;
            pItem.Index = _nCurrentPage;
            pItem.PageSetup = _pgSetup.Clone();
            pItem.Offset = curPageItem.Offset;
            pItem.Focused = true;

            // Inserting at _nCurrentPage moves the old current page and everything after it up one
            // position; TrimToSize only releases spare capacity.
            _pageItems.Insert(_nCurrentPage, pItem);
            _pageItems.TrimToSize();

            // Every page after the new one gets its list position as Index and moves down by
            // offsetY. Item coordinates are stored in view space, so each graphics item is shifted
            // as well; without that the items would stay at their old place while their page moves
            // down.
            for (int i = _nCurrentPage + 1; i < _pageItems.Count; i++)
            {
                moveItem = (GPageItem)_pageItems[i];
                moveItem.Index = i;
                moveItem.Offset = new PointF(moveItem.Offset.X, moveItem.Offset.Y + offsetY);

                #region 如果有内容就让他们也向下


                // Each known item type is moved through its own position property; an item of any
                // other type keeps its coordinates.
                foreach (GBase gItem in moveItem.GraphicsItems)
                {
                    if (gItem.ObjectID == ObjectIDs.GText)
                    {
                        GText gTextItem = (GText)gItem;
                        // Centered double-line text stores a horizontal offset per line,
                        // recomputed from the page's left edge. Position.X cancels out, so each
                        // offset is the centered start of the line plus 0.5, truncated, minus
                        // where the line begins. Example: Offset.X 10, AppendWidth 0,
                        // PageSize.Width 500 and line width 100 give a centered start of 210; with
                        // the line at X 150 the offset is (int)60.5 = 60.
                        if (gTextItem.textalign == TextAlign.Center)
                        {
                            if (gTextItem.isDline)
                            {
                                gTextItem.IsMoveSit = true;
                                gTextItem.doublelineOffsetWidth[0] = (int)(moveItem.Offset.X + moveItem.AppendWidth + ((moveItem.PageSize.Width - gTextItem.paragraphitem[0].Width) / 2) + .5f - gTextItem.Position.X - (gTextItem.paragraphitem[0].Location.X - gTextItem.Position.X));
                                gTextItem.doublelineOffsetWidth[1] = (int)(moveItem.Offset.X + moveItem.AppendWidth + ((moveItem.PageSize.Width - gTextItem.paragraphitem[1].Width) / 2) + .5f - gTextItem.Position.X - (gTextItem.paragraphitem[1].Location.X - gTextItem.Position.X));
                            }
                        }
                        else if(gTextItem.textalign == TextAlign.Left)
                        {
                            // Left-aligned double-line text needs no horizontal correction, so
                            // both offsets are cleared; right-aligned text keeps its offsets.
                            if (gTextItem.isDline)
                            {
                                gTextItem.doublelineOffsetWidth[0] = 0;
                                gTextItem.doublelineOffsetWidth[1] = 0;
                            }
                        }
                        // Both the drawing position and the stored page offset move down, the
                        // position's Y truncated to int.
                        gTextItem.Position = new Point(gTextItem.Position.X, (int)(gTextItem.Position.Y + offsetY));
                        gTextItem.PageOffset = new PointF(gTextItem.PageOffset.X, gTextItem.PageOffset.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GBarbolas)
                    {
                        GSigns gBarItem = (GSigns)gItem;
                        gBarItem.Location = new PointF(gBarItem.Location.X, gBarItem.Location.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.PageFrame)
                    {
                        PageFrame gPageFrame = (PageFrame)gItem;
                        gPageFrame.Position = new PointF(gPageFrame.Position.X, gPageFrame.Position.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GImage)
                    {
                        GImage gImage = (GImage)gItem;
                        gImage.Location = new PointF(gImage.Location.X, gImage.Location.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GSign)
                    {
                        GSigns gSignItem = (GSigns)gItem;
                        gSignItem.Location = new PointF(gSignItem.Location.X, gSignItem.Location.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GEllipse)
                    {

                        GEllipse gEllipseItem = (GEllipse)gItem;
                        gEllipseItem.Position = new PointF(gEllipseItem.Position.X, gEllipseItem.Position.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GFreeLine)
                    {
                        GFreeLine gFreeLineItem = (GFreeLine)gItem;
                        gFreeLineItem.Location = new PointF(gFreeLineItem.Location.X, gFreeLineItem.Location.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GRectangle)
                    {
                        GRectangle gRectangleItem = (GRectangle)gItem;
                        gRectangleItem.Position = new PointF(gRectangleItem.Position.X, gRectangleItem.Position.Y + offsetY);
                    }
                    else if (gItem.ObjectID == ObjectIDs.GLine)
                    {
                        // Line endpoints are integer points, so each Y is truncated after offsetY
                        // is added.
                        Line gLineItem = (Line)gItem;
                        gLineItem.FirstPoint = new Point(gLineItem.FirstPoint.X, (int)(gLineItem.FirstPoint.Y + offsetY));
                        gLineItem.SecondPoint = new Point(gLineItem.SecondPoint.X, (int)(gLineItem.SecondPoint.Y + offsetY));
                    }
                    else if (gItem.ObjectID == ObjectIDs.GPolygon)
                    {
                        GPolygon gPolygonItem = (GPolygon)gItem;
                        gPolygonItem.Location = new PointF(gPolygonItem.Location.X, gPolygonItem.Location.Y + offsetY);
                    }
                }
                #endregion
            }


            // Makes the new blank page current, then scrolls the panel to its top-left offset;
            // AutoScrollPosition takes positive coordinates when set.
            this.SetCurrentPage(this._nCurrentPage);

            Point refreshOffset = new Point();
            refreshOffset.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
            refreshOffset.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
            this.pnlView.AutoScrollPosition = refreshOffset;

            this.ResetViewScrollRang();

            pnlView.Invalidate();
        }

        /// <summary>
        /// Context-menu entry: inserts a blank page before the current one and repaints; InsertPage
        /// has already invalidated the panel, so the second call only repeats the request.
        /// </summary>
        private void popTextInsert_Click(object sender, EventArgs e)
        {
            InsertPage(this._nCurrentPage);
            pnlView.Invalidate();
        }


        #region 其它功能
        /// <summary>
        /// Copies the current page's layout onto every later page: each page frame on it is
        /// duplicated onto each following page, and every text item on the following pages takes
        /// the font family, size and alignment of each text item here. With several text items on
        /// the current page, the last one in list order decides the result. Each run adds another
        /// copy of each frame to every later page.
        /// </summary>
        private void popSetFollowingSection_Click(object sender, EventArgs e)
        {


            // The page loop below starts at the page after the current one, so on the last page it
            // does no work; a page with no items also does nothing.
            if (_nCurrentPage < _nMaxPageCnt)
            {
                ArrayList graphicsItemList = null; ;

                // The current page's own item list is used as the source, not a copy of it.
                GPageItem currPageItem = (GPageItem)_pageItems[_nCurrentPage];
                if (currPageItem.GraphicsItems != null && currPageItem.GraphicsItems.Count > 0)
                {
                    graphicsItemList = currPageItem.GraphicsItems;
                }

                if (graphicsItemList != null && graphicsItemList.Count > 0)
                {
                    for (int i = _nCurrentPage + 1; i < _nMaxPageCnt; i++)
                    {
                        GPageItem nextPageItem = (GPageItem)_pageItems[i];
                        foreach (object gbaseItem in graphicsItemList)
                        {

                            if (gbaseItem is PageFrame)
                            {
                                PageFrame curPF = gbaseItem as PageFrame;
                                if (curPF != null)
                                {
                                    PageFrame nextPF = (PageFrame)curPF.Copy();
                                    if (nextPF != null)
                                    {
                                        // The copy takes the target page's valid rectangle for
                                        // location and size, one unit narrower, and is deselected
                                        // and scaled by _fZoom before being added.
                                        nextPF.Position = nextPageItem.PageValidRect.Location;
                                        nextPF.Size = new SizeF(nextPageItem.PageValidSize.Width - 1, nextPageItem.PageValidSize.Height);
                                        nextPF.IsSelected = false;
                                        nextPF.Zoom(_fZoom);
                                        nextPageItem.GraphicsItems.Add(nextPF);
                                    }
                                }
                            }
                            else if (gbaseItem is GText)
                            {
                                GText curGText = gbaseItem as GText;
                                if (curGText != null)
                                {
                                    // Every text item on the target page is updated, not one
                                    // matching item; family and size are set between the
                                    // VirtualSelectedText and VirtualReleaseSelectedText calls.
                                    foreach (object gbtestItem in nextPageItem.GraphicsItems)
                                    {
                                        if (gbtestItem is GText)
                                        {
                                            GText nextGText = gbtestItem as GText;

                                            nextGText.VirtualSelectedText();
                                            nextGText.FamilyName = curGText.FamilyName;
                                            nextGText.FontSize = curGText.FontSize;
                                            nextGText.VirtualReleaseSelectedText();
                                            // Only Left, Center and Right are copied; any other
                                            // alignment leaves the target's setting as it is.
                                            if (curGText.textalign == TextAlign.Left)
                                            {
                                                nextGText.SetTextAlign(TextAlign.Left);
                                            }
                                            else if (curGText.textalign == TextAlign.Center)
                                            {
                                                nextGText.SetTextAlign(TextAlign.Center);
                                            }
                                            else if (curGText.textalign == TextAlign.Right)
                                            {
                                                nextGText.SetTextAlign(TextAlign.Right);
                                            }

                                        }
                                    }
                                    // The source text's family name is assigned to itself inside
                                    // the same pair of calls, once for each following page.
                                    curGText.VirtualSelectedText();
                                    curGText.FamilyName = curGText.FamilyName;
                                    curGText.VirtualReleaseSelectedText();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region 新的数字编辑
        /// <summary>
        /// Applies the numbering mode chosen in cb_numtype to the serial-number ranges of the
        /// current text. Index 0 deletes the zeros that earlier padding counted in InsertZeroNum;
        /// any other index reads the digits in each range, pads them with zeros for index 1, and
        /// stores the start offset in nupcountvalue. The chosen index is then saved in
        /// DigitTypeRecord for the page.
        /// </summary>
        private void cb_numtype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Serialises runs of this handler on the form object; the lock is re-entrant, so
            // setting SelectedIndex from inside still re-enters on the same thread, which is why
            // DigitType_Bel exists.
            lock (this)
            {
                if (_curGText == null)
                {
                    return;
                }

                // Cleared by code that sets SelectedIndex itself, so that change is neither
                // applied nor recorded.
                if (this.DigitType_Bel)
                {
                    if (this.cb_numtype.SelectedIndex == 0)//不装饰
                    {
                        // Two ranges are handled, one per InsertZeroNum slot; each inner pass
                        // removes one zero, repeated as many times as that slot counts. Example: a
                        // count of 2 for range 0 means two deletions at its start.
                        for (int n = 0; n < 2; n++)
                        {
                            for (int m = 0; m < Convert.ToInt32(MyGraphics.GText.InsertZeroNum[_nCurrentPage][n].ToString()); m++)
                            {
                                // numtype keeps the range's far end; the caret goes to the near
                                // end on the end row and is stepped one character forward, so the
                                // backspace below removes the first character of the range.
                                int numtype = Math.Max(this._curGText._lsSNRange[n].EndSubIndex, this._curGText._lsSNRange[n].StartSubIndex);
                                this._curGText._ciCurrent.SubIndex = Math.Min(this._curGText._lsSNRange[n].EndSubIndex, this._curGText._lsSNRange[n].StartSubIndex);
                                this._curGText._ciCurrent.ParagraphIndex = this._curGText._lsSNRange[n].EndParagraphIndex;
                                this._curGText._ciCurrent.RowIndex = this._curGText._lsSNRange[n].EndRowIndex;
                                this._curGText._ciCurrent = this._curGText.GetNextCharIndex(this._curGText._ciCurrent);
                                // OnChar(8u) sends a backspace; Conl_nupcount is false only for
                                // that call and is set true again on both paths, with any
                                // exception shown in a message box instead of raised.
                                GText.Conl_nupcount = false;
                                try
                                {
                                    this._curGText.OnChar(8u, null, null);
                                }
                                catch (Exception ex1)
                                {
                                    GText.Conl_nupcount = true;
                                    MessageBox.Show(ex1.Message);
                                }
                                GText.Conl_nupcount = true;

                                // The range is one character shorter after the deletion, so its
                                // end moves back by one and SetSN is called for the span from the
                                // caret to that end.
                                numtype = numtype - 1;
                                this._curGText._urSelectedRange.EndParagraphIndex = this._curGText._ciCurrent.ParagraphIndex;
                                this._curGText._urSelectedRange.EndRowIndex = this._curGText._ciCurrent.RowIndex;
                                this._curGText._urSelectedRange.EndSubIndex = numtype;
                                this._curGText._urSelectedRange.StartSubIndex = this._curGText._ciCurrent.SubIndex;
                                this._curGText.SetSN();
                                this._curGText._urSelectedRange.Clear();
                                this._curGText.InvalidatePage();
                                // Focus returns to the view and the text after every single
                                // deletion, not only at the end.
                                this.SetFocus2View();
                                if (this._curGText != null)
                                    this._curGText.ReFocus();
                            }
                        }

                        this.SetFocus2View();
                        this._curGText.ReFocus();
                        // All counted zeros are gone, so both counters for the page return to 0.
                        MyGraphics.GText.InsertZeroNum[this._nCurrentPage][0] = 0;
                        MyGraphics.GText.InsertZeroNum[this._nCurrentPage][1] = 0;
                    }
                    else
                    {
                        #region 计数
                        // Collects the digits of each serial-number range. With two ranges, each
                        // goes into its own slot, in range order; otherwise all digits are joined
                        // in slot 0. Only the current text is read.
                        GPageItem curPageItem = (GPageItem)_pageItems[_nCurrentPage];
                        int counts = curPageItem.GraphicsItems.Count;
                        string[] hanzi = null;
                        for (int i = 0; i < counts; i++)
                        {
                            GBase zitiItem = (GBase)curPageItem.GraphicsItems[i];
                            if (zitiItem.ObjectID == ObjectIDs.GText && ReferenceEquals(zitiItem, _curGText))
                            {
                                GText curTextIterw = (GText)zitiItem;
                                hanzi = new string[curTextIterw._lsSNRange.Count];
                                int nRange = -1;
                                foreach (UpdateRange curUpdateRange in curTextIterw._lsSNRange)
                                {
                                    nRange++;
                                    CharItem[] getRowCharItems = curTextIterw.paragraphitem[curUpdateRange.EndParagraphIndex].GetRowCharItems(curUpdateRange.EndRowIndex);
                                    // A row with fewer characters than the range end is skipped
                                    // and leaves that slot unset. The loop starts one past
                                    // StartSubIndex, so Start 3 and End 6 read the characters at
                                    // 4, 5 and 6; when Start is not below End only the character
                                    // at End is read.
                                    if (getRowCharItems.Length >= (curUpdateRange.EndSubIndex + 1))
                                    {
                                        for (int n = System.Math.Min(curUpdateRange.StartSubIndex + 1, curUpdateRange.EndSubIndex); n <= curUpdateRange.EndSubIndex; n++)
                                        {
                                            //找到起始够号
                                            if (hanzi.Length == 2)
                                                hanzi[nRange] += getRowCharItems[n].Data.ToString();
                                            else
                                                hanzi[0] += getRowCharItems[n].Data.ToString();
                                        }
                                    }
                                }
                            }
                        }

                        //记录起始标号
                        if (hanzi != null && hanzi.Length!=0)
                        {
                            for (int i = 0; i < hanzi.Length; i++)
                            {
                                // Empty slots are skipped, and a slot must pass IsFloat before
                                // anything in the text changes.
                                if (hanzi[i] != "")
                                {
                                    if (this.IsFloat(hanzi[i]))
                                    {
                                        // The caret is saved so the rollback path can put it back.
                                        int subIndex = _curGText._ciCurrent.SubIndex;
                                        int ParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                        // Padding happens only when the typed value has more
                                        // digits than the found number. Example: value 100 and
                                        // found "7" give a difference of 2, so two zeros go in
                                        // before the 7.
                                        if (NupCount_Value.Value.ToString().Length > hanzi[i].Length)//改变编号初始值
                                        {
                                            if (this.cb_numtype.SelectedIndex == 1)
                                            {
                                                // Clears the selection and puts the caret at the
                                                // near end of range i, where the zero is inserted.
                                                this._curGText._urSelectedRange.Clear();
                                                int temp = NupCount_Value.Value.ToString().Length - hanzi[i].Length;
                                                this._curGText._ciCurrent.ParagraphIndex = _curGText._lsSNRange[i].EndParagraphIndex;
                                                this._curGText._ciCurrent.SubIndex = System.Math.Min(_curGText._lsSNRange[i].EndSubIndex, _curGText._lsSNRange[i].StartSubIndex);

                                                // Only differences of 1 and 2 are handled; a larger
                                                // gap inserts nothing.
                                                switch (temp)
                                                {
                                                    case 1:
                                                        // CheckAddCharRet is reset before OnChar(48u)
                                                        // inserts the character '0'. If it comes back true,
                                                        // everything rolls back: caret restored, ranges and
                                                        // serial marks cleared, page offset and zero counts
                                                        // reset to 0, and the combo box set back to the
                                                        // page's recorded type with the guard off; the
                                                        // handler then returns without recording the new
                                                        // type.
                                                        MyGraphics.GText.CheckAddCharRet = false;
                                                        this._curGText.OnChar(48u, 1u, 0, null, null);
                                                        if (MyGraphics.GText.CheckAddCharRet)
                                                        {
                                                            this._curGText._ciCurrent.ParagraphIndex = ParagraphIndex;
                                                            this._curGText._ciCurrent.SubIndex = subIndex;
                                                            this._curGText._lsSNRange.Clear();
                                                            this._curGText.CleearSN(2);
                                                            MyGraphics.GText.nupcountvalue[this._nCurrentPage] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                            this.DigitType_Bel = false;
                                                            this.cb_numtype.SelectedIndex = Convert.ToInt32(MyGraphics.GText.DigitTypeRecord[_nCurrentPage]);
                                                            this.DigitType_Bel = true;
                                                            this._curGText.InvalidatePage();
                                                            return;
                                                        }
                                                        // Counts the inserted zero so index 0 can later
                                                        // remove it.
                                                        MyGraphics.GText.InsertZeroNum[_nCurrentPage][i] = Convert.ToInt32(MyGraphics.GText.InsertZeroNum[_nCurrentPage][i].ToString()) + 1;

                                                        // The new selection starts one before the caret,
                                                        // covering the zero, and spans the range's previous
                                                        // width beyond it. Example: caret at 5 and a range
                                                        // width of 2 select 4 to 7.
                                                        this._curGText._urSelectedRange.EndParagraphIndex = this._curGText._ciCurrent.ParagraphIndex;
                                                        this._curGText._urSelectedRange.EndRowIndex = this._curGText._ciCurrent.RowIndex;
                                                        this._curGText._urSelectedRange.EndSubIndex = this._curGText._ciCurrent.SubIndex + System.Math.Abs(_curGText._lsSNRange[i].EndSubIndex - _curGText._lsSNRange[i].StartSubIndex);
                                                        this._curGText._urSelectedRange.StartSubIndex = this._curGText._ciCurrent.SubIndex - 1;
                                                        // After the last range, the old ranges and serial
                                                        // marks are cleared and SetSN is called with the
                                                        // widened selection; with two ranges, range 0 calls
                                                        // SetSN at once only when range 1 already has the
                                                        // target digit count.
                                                        if (i == hanzi.Length - 1)
                                                        {
                                                            this._curGText._lsSNRange.Clear();
                                                            this._curGText.CleearSN(2);
                                                            this._curGText.SetSN();
                                                        }
                                                        else if (hanzi.Length == 2)
                                                        {
                                                            if (hanzi[1] != "")
                                                            {
                                                                if (this.IsFloat(hanzi[1]))
                                                                {
                                                                    if (NupCount_Value.Value.ToString().Length == hanzi[1].Length)
                                                                    {
                                                                        this._curGText.SetSN();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        this._curGText._urSelectedRange.Clear();
                                                        break;
                                                    // Two zeros: the first is inserted as in case 1,
                                                    // then the caret steps back one and a second zero is
                                                    // inserted, each insert checked and counted on its
                                                    // own.
                                                    case 2:
                                                        MyGraphics.GText.CheckAddCharRet = false;
                                                        this._curGText.OnChar(48u, 1u, 0, null, null);
                                                        if (MyGraphics.GText.CheckAddCharRet)
                                                        {
                                                            this._curGText._ciCurrent.ParagraphIndex = ParagraphIndex;
                                                            this._curGText._ciCurrent.SubIndex = subIndex;
                                                            this._curGText._lsSNRange.Clear();
                                                            this._curGText.CleearSN(2);
                                                            MyGraphics.GText.nupcountvalue[this._nCurrentPage] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                            this.DigitType_Bel = false;
                                                            this.cb_numtype.SelectedIndex = Convert.ToInt32(MyGraphics.GText.DigitTypeRecord[_nCurrentPage]);
                                                            this.DigitType_Bel = true;
                                                            this._curGText.InvalidatePage();
                                                            return;
                                                        }
                                                        MyGraphics.GText.InsertZeroNum[_nCurrentPage][i] = Convert.ToInt32(MyGraphics.GText.InsertZeroNum[_nCurrentPage][i].ToString()) + 1;

                                                        this._curGText._ciCurrent.SubIndex -= 1;
                                                        this._curGText.OnChar(48u, 1u, 0, null, null);
                                                        if (MyGraphics.GText.CheckAddCharRet)
                                                        {
                                                            this._curGText._ciCurrent.ParagraphIndex = ParagraphIndex;
                                                            this._curGText._ciCurrent.SubIndex = subIndex;
                                                            this._curGText._lsSNRange.Clear();
                                                            this._curGText.CleearSN(2);
                                                            MyGraphics.GText.nupcountvalue[this._nCurrentPage] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                            MyGraphics.GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                            this.DigitType_Bel = false;
                                                            this.cb_numtype.SelectedIndex = Convert.ToInt32(MyGraphics.GText.DigitTypeRecord[_nCurrentPage]);
                                                            this.DigitType_Bel = true;
                                                            this._curGText.InvalidatePage();
                                                            return;
                                                        }
                                                        MyGraphics.GText.InsertZeroNum[_nCurrentPage][i] = Convert.ToInt32(MyGraphics.GText.InsertZeroNum[_nCurrentPage][i].ToString()) + 1;

                                                        this._curGText._urSelectedRange.EndParagraphIndex = this._curGText._ciCurrent.ParagraphIndex;
                                                        this._curGText._urSelectedRange.EndRowIndex = this._curGText._ciCurrent.RowIndex;
                                                        // The end reaches one further to cover the second
                                                        // zero; the start again sits one before the caret.
                                                        this._curGText._urSelectedRange.EndSubIndex = this._curGText._ciCurrent.SubIndex + 1 + System.Math.Abs(_curGText._lsSNRange[i].EndSubIndex - _curGText._lsSNRange[i].StartSubIndex);
                                                        this._curGText._urSelectedRange.StartSubIndex = this._curGText._ciCurrent.SubIndex - 1;
                                                        if (i == hanzi.Length - 1)
                                                        {
                                                            this._curGText._lsSNRange.Clear();
                                                            this._curGText.CleearSN(2);
                                                            this._curGText.SetSN();
                                                        }
                                                        else if (hanzi.Length == 2)
                                                        {
                                                            if (hanzi[1] != "")
                                                            {
                                                                if (this.IsFloat(hanzi[1]))
                                                                {
                                                                    if (NupCount_Value.Value.ToString().Length == hanzi[1].Length)
                                                                    {
                                                                        this._curGText.SetSN();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        this._curGText._urSelectedRange.Clear();
                                                        break;
                                                }


                                            }

                                        }
                                        // Start offset for the page: typed value minus found
                                        // number plus one. Example: value 100 and found "7" give
                                        // 94. It is computed for every range that parses, so with
                                        // two ranges the second range's result is what remains.
                                        MyGraphics.GText.nupcountvalue[this._nCurrentPage] = (int)NupCount_Value.Value - Convert.ToInt32(hanzi[i].Trim()) + 1;
                                    }
                                }
                            }
                        }
                        this.SetFocus2View();
                        if (this._curGText != null)
                            this._curGText.ReFocus();
						#endregion

                    }

                    // Runs for index 0 as well, so the page remembers which mode was last applied.
                    MyGraphics.GText.DigitTypeRecord[_nCurrentPage] = this.cb_numtype.SelectedIndex;
                    pnlView.Invalidate();
                }




            }
        }

        /// <summary>
        /// Maps two combo-box indexes to one item number from 1 to 10: cbmat 0 gives 1 to 3 and
        /// cbmat 1 gives 4 to 6 for cbwidth 0 to 2, cbmat 2 gives 7 whatever the width, and cbmat 3
        /// gives 8 to 10, any other width there falling back to 8. Any other cbmat, or a width
        /// outside 0 to 2 for cbmat 0 or 1, returns 1. Example: cbmat 1 with cbwidth 2 gives 6.
        /// </summary>
        private int findmat(int cbmat, int cbwidth)
        {
            int matchitem = 1;
            switch (cbmat)
            {
                case 0:
                    switch (cbwidth)
                    {
                        case 0:
                            matchitem = 1;
                            break;
                        case 1:
                            matchitem = 2;
                            break;
                        case 2:
                            matchitem = 3;
                            break;
                    }
                    break;
                case 1:
                    switch (cbwidth)
                    {
                        case 0:
                            matchitem = 4;
                            break;
                        case 1:
                            matchitem = 5;
                            break;
                        case 2:
                            matchitem = 6;
                            break;
                    }
                    break;
                case 2:
                    matchitem = 7;
                    break;
                case 3:
                    switch (cbwidth)
                    {
                        case 0:
                            matchitem = 8;
                            break;
                        case 1:
                            matchitem = 9;
                            break;
                        case 2:
                            matchitem = 10;
                            break;
                        default:
                            matchitem = 8;
                            break;
                    }
                    break;

            }
            return matchitem;
        }

        /// <summary>
        ///  查找字体大小
        /// </summary>
        /// <param name="str">需要查找的字符串</param>
        /// <returns>查询到的字体</returns>
        private int findfontsize(string str)
        {
            int index = 0;
            // Accepts both label styles for sizes 1 to 6 and returns the size number itself; size
            // 7 and any unrecognised string both give 0, so a caller cannot tell them apart.
            switch (str)
            {
                case "No. 7":
                case "7号":
                    index = 0;
                    break;
                case "No. 6":
                case "6号":
                    index = 6;
                    break;
                case "No. 5":
                case "5号":
                    index = 5;
                    break;
                case "No. 4":
                case "4号":
                    index = 4;
                    break;
                case "No. 3":
                case "3号":
                    index = 3;
                    break;
                case "No. 2":
                case "2号":
                    index = 2;
                    break;
                case "No. 1":
                case "1号":
                    index = 1;
                    break;
                default:
                    index = 0;
                    break;
            }
            return index;
        }

        /// <summary>
        /// 查询
        /// </summary>
        private int getzijuindex(int size)
        {
            // Turns a 1-based size from 1 to DEFAULT_PAGE_LENGTH into a 0-based index; anything
            // outside that range returns 0, the same as size 1. Example: 1 gives 0, 20 gives 19,
            // and both 0 and 21 give 0.
            int index = 0;
            if (size >= 1 && size <= DEFAULT_PAGE_LENGTH)
                index = size - 1;
            return index;
        }
        #endregion
    }
}
