/*
 * Sets left or centre alignment on text items over a page scope chosen in cb_decorate, inserts a
 * new page item at the current page, copies page frames and text formatting from the current page
 * onto later pages, and adds or removes leading zeros in a text's serial-number ranges when
 * cb_numtype changes. Pages live in _pageItems, and the static per-page arrays RowItem.selectauto,
 * GText.repeat_record, GText.DigitTypeRecord and GText.nupcountvalue, plus the list
 * GText.InsertZeroNum, are indexed by page number, so InsertPage must grow and shift them in step
 * with _pageItems. The serial-number handler works through _curGText's cursor (_ciCurrent),
 * selection (_urSelectedRange) and range list (_lsSNRange). It feeds keystrokes to OnChar and then
 * calls SetSN to mark the range again. The alignment and insert handlers end by invalidating
 * pnlView so the change is repainted, and three small helpers at the end map combo-box choices or
 * sizes to integer codes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Odbc;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ElnoRa;
using FileTypeRegist;
using MyGraphics;
using PageSetup;
using PrintSetup;
using SevenZip;
using Excel = Microsoft.Office.Interop.Excel;
using System.Drawing.Text;

namespace SelriZo
{
    public partial class frmMain : System.Windows.Forms.Form
    {
        #region 修改行左/中对齐
        // -------------------------------------------------
        // 修改绕排行 左-中对齐
        // -------------------------------------------------
        private void tsbTextLeft_Click(object sender, System.EventArgs e)
        {
            // The handler needs a text in focus (_curGText) to run at all, but it aligns text
            // items across pages, not only _curGText.
            if (_curGText == null)
            {
                return;
            }
            // cb_decorate picks the scope: 0 means every page, 1 the current page only, and 2 the
            // current page and all pages after it. Any other index, such as -1 with nothing
            // selected, matches no case, so nothing is aligned, but the refocus and repaint below
            // still run.
            int sel_index = cb_decorate.SelectedIndex;

            switch (sel_index)
            {
                case 0: // 适用于整篇文章
                    {
                        for (int i = 0; i < _pageItems.Count; i++)
                        {
                            // Only pages whose RowItem.selectauto entry is 0 are changed. The
                            // array must therefore hold at least as many entries as _pageItems, or
                            // this index throws.
                            if (RowItem.selectauto[i] == 0)
                            {
                                for (int j = 0; j < ((GPageItem)_pageItems[i]).GraphicsItems.Count; j++)
                                {
                                    GBase itemobj = (GBase)(((GPageItem)_pageItems[i]).GraphicsItems[j]);
                                    // Both gText and gExcelText items are cast to GText, so every
                                    // item carrying either ObjectID must be a GText instance, or
                                    // the cast throws InvalidCastException.
                                    if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                    {
                                        ((GText)itemobj).SetTextAlign(TextAlign.Left);
                                    }
                                }
                            }
                        }
                    } break;
                case 1:  //适用于当前说明
                    {
                        // Only the page at _nCurrentPage is touched here, and it is still skipped
                        // when its selectauto entry is not 0.
                        if (RowItem.selectauto[_nCurrentPage] == 0)
                        {
                            for (int j = 0; j < ((GPageItem)_pageItems[_nCurrentPage]).GraphicsItems.Count; j++)
                            {
                                GBase itemobj = ((GPageItem)_pageItems[_nCurrentPage]).GraphicsItems[j] as GBase;
                                if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                {
                                    ((GText)itemobj).SetTextAlign(TextAlign.Left);
                                }
                            }
                        }
                    } break;
                case 2: //适用于本页及下面页
                    {
                        // The loop starts at _nCurrentPage and runs to the last page. For example,
                        // with 5 pages and current page 2, pages 2, 3 and 4 are aligned if their
                        // selectauto entries are 0.
                        for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                        {
                            if (RowItem.selectauto[i] == 0)
                            {
                                for (int j = 0; j < ((GPageItem)_pageItems[i]).GraphicsItems.Count; j++)
                                {
                                    GBase itemobj = ((GPageItem)_pageItems[i]).GraphicsItems[j] as GBase;
                                    if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                    {
                                        ((GText)itemobj).SetTextAlign(TextAlign.Left);
                                    }
                                }
                            }
                        }
                    } break;
            }
            // ReFocus is called after the alignment has changed, and Invalidate then repaints
            // pnlView so the new layout is drawn.
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
            pnlView.Invalidate();
        }

        /// <summary>
        /// Same scope rules and page filter as tsbTextLeft_Click, but it applies TextAlign.Center
        /// to every gText and gExcelText item in scope.
        /// </summary>
        private void tsbTextCenter_Click(object sender, System.EventArgs e)
        {
            if (_curGText == null)
            {
                return;
            }
            
            int sel_index = cb_decorate.SelectedIndex;

            switch (sel_index)
            {
                case 0: // 适用于整篇文章
                    {
                        for (int i = 0; i < _pageItems.Count; i++)
                        {
                            if (RowItem.selectauto[i] == 0)
                            {
                                for (int j = 0; j < ((GPageItem)_pageItems[i]).GraphicsItems.Count; j++)
                                {
                                    GBase itemobj = (GBase)(((GPageItem)_pageItems[i]).GraphicsItems[j]);
                                    if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                    {
                                        ((GText)itemobj).SetTextAlign(TextAlign.Center);
                                    }
                                }
                            }
                        }
                    } break;
                case 1:  //适用于当前说明
                    {
                        if (RowItem.selectauto[_nCurrentPage] == 0)
                        {
                            for (int j = 0; j < ((GPageItem)_pageItems[_nCurrentPage]).GraphicsItems.Count; j++)
                            {
                                GBase itemobj = ((GPageItem)_pageItems[_nCurrentPage]).GraphicsItems[j] as GBase;
                                if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                {
                                    ((GText)itemobj).SetTextAlign(TextAlign.Center);
                                }
                            }
                        }
                    } break;
                case 2: //适用于本页及下面页
                    {
                        for (int i = _nCurrentPage; i < _pageItems.Count; i++)
                        {
                            if (RowItem.selectauto[i] == 0)
                            {
                                for (int j = 0; j < ((GPageItem)_pageItems[i]).GraphicsItems.Count; j++)
                                {
                                    GBase itemobj = ((GPageItem)_pageItems[i]).GraphicsItems[j] as GBase;
                                    if (itemobj.ObjectID == ObjectIDs.gText || itemobj.ObjectID == ObjectIDs.gExcelText)
                                    {
                                        ((GText)itemobj).SetTextAlign(TextAlign.Center);
                                    }
                                }
                            }
                        }
                    } break;
            }
            if (_curGText != null)
            {
                _curGText.ReFocus();
            }
            pnlView.Invalidate();
        }
        #endregion

        /// <summary>
        /// Inserts a new page item at _nCurrentPage and shifts that page and every later one down
        /// by one page spacing. Every page-indexed array is grown by one slot at index. The shown
        /// caller passes _nCurrentPage as index, so the array slot and the list position match.
        /// _pageItems must not be empty, because the spacing is read from page 0.
        /// </summary>
        private void InsertPage(int index)
        {
            // 获取页间距
            float tx = _ptMargin.Y + ((GPageItem)_pageItems[0]).Size.Height;
            // The count is raised first, because each array rebuilt below is sized from the new
            // _nMaxPageCnt.
            ++_nMaxPageCnt;
            #region 复制一份数据

            // 复制数据
            int[] tem = (int[])RowItem.selectauto.Clone();
            RowItem.selectauto = null;
            RowItem.selectauto = new int[_nMaxPageCnt];
            // The old entries are shifted right from index on. For example, old [a,b,c], index 1
            // and new count 4 give [a,b,b,c]. Entries before index stay put, later ones come from
            // tem[i-1], and the new slot copies tem[index]. index must be below the old array
            // length, or tem[index] throws.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    RowItem.selectauto[i] = tem[i - 1];
                }
                else if (i < index)
                {
                    RowItem.selectauto[i] = tem[i];
                }
                else
                {
                    // The new slot inherits the value of the page that was at index, so the
                    // inserted page starts with the same selectauto state as the page it was
                    // inserted before.
                    RowItem.selectauto[i] = tem[index];
                }
            }

            // 复制数据
            int[] tem2 = (int[])GText.repeat_record.Clone();
            GText.repeat_record = null;
            GText.repeat_record = new int[_nMaxPageCnt];
            // repeat_record is shifted with the same rule as selectauto, and the new slot again
            // copies the old entry at index.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    GText.repeat_record[i] = tem2[i - 1];
                }
                else if (i < index)
                {
                    GText.repeat_record[i] = tem2[i];
                }
                else
                {
                    GText.repeat_record[i] = tem2[index];
                }
            }
            // 复制数据
            int[] tem3 = (int[])GText.DigitTypeRecord.Clone();
            GText.DigitTypeRecord = null;
            GText.DigitTypeRecord = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    GText.DigitTypeRecord[i] = tem3[i - 1];
                }
                else if (i < index)
                {
                    GText.DigitTypeRecord[i] = tem3[i];
                }
                else
                {
                    // Unlike the other arrays, the new page's DigitTypeRecord slot is set to 0
                    // instead of copying its neighbour.
                    GText.DigitTypeRecord[i] = 0;
                }
            }
            // 复制数据
            System.Collections.ArrayList al = new System.Collections.ArrayList();
            // Each InsertZeroNum entry holds two counters, one per serial-number range. The new
            // page gets both counters at 0, inserted at index so later pages move up one position.
            al.Add(0);
            al.Add(0);
            GText.InsertZeroNum.Insert(index, al);
            // 复制数据
            int[] tem4 = (int[])GText.nupcountvalue.Clone();
            GText.nupcountvalue = null;
            // nupcountvalue is shifted like selectauto, and the new slot copies the old value at
            // index.
            GText.nupcountvalue = new int[_nMaxPageCnt];
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                if (i > index)
                {
                    GText.nupcountvalue[i] = tem4[i - 1];
                }
                else if (i < index)
                {
                    GText.nupcountvalue[i] = tem4[i];
                }
                else
                {
                    GText.nupcountvalue[i] = tem4[index];
                }
            }
            #endregion

            #region 复制行信息
            // 插入当前行的格式
            InsertRecordFont(index, 0);
            #endregion

            // tx above is the page spacing, one page height plus the margin. It is used as the
            // vertical step for every page after the inserted one.
            GPageItem pageitem = (GPageItem)_pageItems[_nCurrentPage];
            GPageItem tempgp = null;

            //添加一个新的页面
            GPageItem newpageitem = new GPageItem();
            // The new page gets its own clone of _pgSetup, so later edits to one page's setup do
            // not change the other.
            newpageitem.Parent = pnlView;
            newpageitem.Index = _nCurrentPage;
            newpageitem.PageSetup = _pgSetup.Clone();
            // The new page takes over the offset of the page currently at _nCurrentPage, so it
            // sits in that page's slot. That page is then pushed down by the loop below.
            newpageitem.Offset = pageitem.Offset;
            newpageitem.Focused = true;

            // After this insert, the page that was current sits at _nCurrentPage + 1.
            _pageItems.Insert(_nCurrentPage, newpageitem);
            _pageItems.TrimToSize();

            // Every page from the displaced one to the end is renumbered to its new list position
            // and moved down by tx. All graphics on it are moved by the same amount, so they stay
            // in place relative to their page.
            for (int i = (_nCurrentPage + 1); i < _pageItems.Count; i++)
            {
                tempgp = (GPageItem)_pageItems[i];
                tempgp.Index = i;
                tempgp.Offset = new PointF(tempgp.Offset.X, tempgp.Offset.Y + tx);

                foreach (GBase view in tempgp.GraphicsItems)
                {
                    switch (view.ObjectID)
                    {
                        // Only the object kinds listed in this switch are moved. Any other
                        // ObjectID falls to default and keeps its coordinates.
                        case ObjectIDs.gText:
                            GText gt = (GText)view;
                            // Double-line centred text stores a horizontal offset per line. The
                            // offset is recomputed against the moved page, and IsMoveSit is set
                            // true only in this case.
                            if (gt.textalign == TextAlign.Center)
                            {
                                if (gt.isDline)
                                {
                                    gt.IsMoveSit = true;
                                    // The expression reduces to the centred x minus the line's own
                                    // Location.X, with 0.5 added before truncation to round. For
                                    // example, Offset.X 10, AppendWidth 0, PageSize.Width 500,
                                    // line width 100 and Location.X 50 give 10 + 200 + 0.5 - 50 =
                                    // 160.5, which is stored as 160.
                                    gt.doublelineOffsetWidth[0] = (int)(tempgp.Offset.X + tempgp.AppendWidth + ((tempgp.PageSize.Width - gt.paragraphitem[0].Width) / 2) + 0.5f - gt.Position.X - (gt.paragraphitem[0].Location.X - gt.Position.X));
                                    gt.doublelineOffsetWidth[1] = (int)(tempgp.Offset.X + tempgp.AppendWidth + ((tempgp.PageSize.Width - gt.paragraphitem[1].Width) / 2) + 0.5f - gt.Position.X - (gt.paragraphitem[1].Location.X - gt.Position.X));
                                }
                            }
                            else if (gt.textalign == TextAlign.Left) // 双排左对齐
                            {
                                if (gt.isDline)
                                {
                                    // Double-line left-aligned text needs no offset, so both lines
                                    // are reset to 0.
                                    gt.doublelineOffsetWidth[0] = 0;
                                    gt.doublelineOffsetWidth[1] = 0;
                                }
                            }
                            // Position is an integer Point, so Y + tx is truncated. A tx of 842.6
                            // moves the text by 842 when Position.Y is 0, while PageOffset keeps
                            // the fraction.
                            gt.Position = new Point(gt.Position.X, (int)(gt.Position.Y + tx));
                            gt.PageOffset = new PointF(gt.PageOffset.X, gt.PageOffset.Y + tx);
                            break;
                        case ObjectIDs.gBarbolas:
                            GBarbolas gb = (GBarbolas)view;
                            gb.Location = new PointF(gb.Location.X, gb.Location.Y + tx);
                            break;
                        case ObjectIDs.gPageFrame:
                            PageFrame pfr = (PageFrame)view;
                            pfr.Position = new PointF(pfr.Position.X, pfr.Position.Y + tx);
                            break;
                        case ObjectIDs.gImage:
                            GImage gi = (GImage)view;
                            gi.Location = new PointF(gi.Location.X, gi.Location.Y + tx);
                            break;
                        case ObjectIDs.gSignal:
                            GSigns si = (GSigns)view;
                            si.Location = new PointF(si.Location.X, si.Location.Y + tx);
                            break;
                        case ObjectIDs.gEllipse:
                            GEllipse ge = (GEllipse)view;
                            ge.Position = new PointF(ge.Position.X, ge.Position.Y + tx);
                            break;
                        case ObjectIDs.gFreeLine:
                            GFreeLine gf = (GFreeLine)view;
                            gf.Location = new PointF(gf.Location.X, gf.Location.Y + tx);
                            break;
                        case ObjectIDs.gRectangle:
                            GRectangle gr = (GRectangle)view;
                            gr.Position = new PointF(gr.Position.X, gr.Position.Y + tx);
                            break;
                        case ObjectIDs.gLine:
                            Line gl = (Line)view;
                            // Both end points of a line are moved, and each Y is truncated to an
                            // integer like the text position above.
                            gl.FirstPoint = new Point(gl.FirstPoint.X, (int)(gl.FirstPoint.Y + tx));
                            gl.SecondPoint = new Point(gl.SecondPoint.X, (int)(gl.SecondPoint.Y + tx));
                            break;
                        case ObjectIDs.gPolygon:
                            GPolygon gpn = (GPolygon)view;
                            gpn.Location = new PointF(gpn.Location.X, gpn.Location.Y + tx);
                            break;
                        default: break;
                    }
                }
            }
            // _nCurrentPage now indexes the inserted page, so it becomes the current page. The
            // view then scrolls to that page's top-left offset before the scroll range is reset
            // and the panel repainted.
            SetCurrentPage(_nCurrentPage);
            Point point = new Point();
            point.X = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.X;
            point.Y = (int)((GPageItem)_pageItems[_nCurrentPage]).Offset.Y;
            pnlView.AutoScrollPosition = point;
            ResetViewScrollRang();
            pnlView.Invalidate();
        }

        // 插入一页 前
        private void popTextInsert_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown by InsertPage is caught and discarded below, so no message
                // is shown to the user.
                InsertPage(_nCurrentPage);
                pnlView.Invalidate();
            }
            catch (System.Exception)
            {
            }
        }

        // 应用到下节
        private void popSetFollowingSection_Click(object sender, EventArgs e)
        {
            // The following section is every page after the current one up to _nMaxPageCnt - 1, so
            // nothing is copied when the current page is the last.
            if (_nCurrentPage < _nMaxPageCnt)
            {
                System.Collections.ArrayList tempitem = null;
                GPageItem pageitem = (GPageItem)_pageItems[_nCurrentPage];
                // tempitem stays null unless the current page has at least one graphics item, and
                // in that case nothing is copied.
                if (pageitem.GraphicsItems != null && pageitem.GraphicsItems.Count > 0)
                {
                    tempitem = pageitem.GraphicsItems;
                }
                if (tempitem != null && tempitem.Count > 0)
                {
                    // Each later page receives a copy of every PageFrame on the current page and
                    // the formatting of every GText on it. Other item kinds on the current page
                    // are not carried over.
                    for (int i = _nCurrentPage + 1; i < _nMaxPageCnt; i++)
                    {
                        GPageItem gp = (GPageItem)_pageItems[i];
                        foreach (object baseitem in tempitem)
                        {
                            if (baseitem is PageFrame)
                            {
                                PageFrame pgf = baseitem as PageFrame;
                                if (pgf != null)
                                {
                                    // The frame is copied, not shared, so each page owns its own
                                    // frame object.
                                    PageFrame pgfr = (PageFrame)((GBase)pgf).Copy();
                                    if (pgfr != null)
                                    {
                                        pgfr.Position = gp.PageValidRect.Location;
                                        // The copy is fitted to the target page's valid area,
                                        // placed at its location with a width one unit smaller,
                                        // then deselected and scaled by _fZoom to match the
                                        // current zoom. Existing frames on the target page are
                                        // kept, so each run adds a further frame.
                                        pgfr.Size = new SizeF(gp.PageValidSize.Width - 1, gp.PageValidSize.Height);
                                        ((GBase)pgfr).IsSelected = false;
                                        ((GBase)pgfr).Zoom(_fZoom);
                                        gp.GraphicsItems.Add(pgfr);
                                    }
                                }
                            }
                            else if (baseitem is GText)
                            {
                                GText gtext = baseitem as GText;
                                if (gtext != null)
                                {
                                    // Every GText on the target page takes the source text's font
                                    // family, size, style, rim, underline, justification, shading
                                    // and effect. With several source texts on the current page,
                                    // later pages end up with the attributes of the last one in
                                    // the list.
                                    foreach (object obj in gp.GraphicsItems)
                                    {
                                        if (obj is GText)
                                        {
                                            GText tempgt = obj as GText;
                                            // The font setters are run between VirtualSelectedText
                                            // and VirtualReleaseSelectedText, and SetTextAlign is
                                            // called only after the release.
                                            tempgt.VirtualSelectedText();
                                            tempgt.FamilyName = gtext.FamilyName;
                                            tempgt.FontSize = gtext.FontSize;
                                            tempgt.FontBold = gtext.FontBold;
                                            tempgt.FontItalic = gtext.FontItalic;
                                            tempgt.FontRim = gtext.FontRim;
                                            tempgt.FontUnderLine = gtext.FontUnderLine;
                                            tempgt.TextJustification = gtext.TextJustification;
                                            // SetFontShading is called only when the shading
                                            // colour or style differs from the source.
                                            if (tempgt.FontShading != gtext.FontShading || tempgt.FontShadingStyle != gtext.FontShadingStyle)
                                            {
                                                tempgt.SetFontShading(gtext.FontShading, gtext.FontShadingStyle);
                                            }
                                            tempgt.TextEffect = gtext.TextEffect;
                                            tempgt.VirtualReleaseSelectedText();
                                            tempgt.SetTextAlign(gtext.textalign);
                                        }
                                    }
                                    gtext.VirtualSelectedText();
                                    gtext.FontBold = gtext.FontBold;
                                    gtext.VirtualReleaseSelectedText();
                                }
                            }
                        }
                    }
                    // When automatic selection is on, cb_autoselect is reset to its first entry.
                    // Its handler is then called directly, because setting SelectedIndex to the
                    // value it already has raises no SelectedIndexChanged event.
                    if (rb_autoselect.Checked)
                    {
                        cb_autoselect.SelectedIndex = 0;
                        cb_autoselect_SelectedIndexChanged(null,null);
                    }
                }
            }
        }

        #region 流水号
        /// <summary>
        /// 流水号类型改变时，删除或补齐表号前面的零，并更新当前页的起始值
        /// </summary>
        private void cb_numtype_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The whole handler only acts while DigitType_Bel is true. Code that sets
            // cb_numtype.SelectedIndex itself clears DigitType_Bel first, so the event raised by
            // that change returns without touching the text.
            lock (this)
            {
                if (_curGText == null)
                {
                    return;
                }
                if (DigitType_Bel)//__2013.04.01
                {
                    // Index 0 removes the zeros recorded in InsertZeroNum for the current page.
                    // Any other index pads the serial numbers with zeros up to the digit count of
                    // NupCount_Value.
                    if (cb_numtype.SelectedIndex == 0)
                    {
                        for (int k = 0; k < 2; k++)
                        {
                            // The outer loop always runs for both ranges, but _lsSNRange[k] is
                            // only read when that range's zero counter is above 0. A page with one
                            // range and a zero second counter therefore needs only one range
                            // entry.
                            for (int index = 0; index < Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][k].ToString()); index++)
                            {
                                #region 删除零
                                // pcnt is taken as the higher end of the range before the
                                // deletion, so the selected range rebuilt below can end one
                                // position lower.
                                int pcnt = Math.Max(_curGText._lsSNRange[k].EndSubIndex, _curGText._lsSNRange[k].StartSubIndex);
                                _curGText._ciCurrent.SubIndex = Math.Min(_curGText._lsSNRange[k].EndSubIndex, _curGText._lsSNRange[k].StartSubIndex);
                                _curGText._ciCurrent.ParagraphIndex = _curGText._lsSNRange[k].EndParagraphIndex;
                                _curGText._ciCurrent.RowIndex = _curGText._lsSNRange[k].EndRowIndex;

                                // The cursor is put at the low end of the range in its end
                                // paragraph and row, then moved one character on before the
                                // Backspace is sent.
                                _curGText._ciCurrent = _curGText.GetNextCharIndex(_curGText._ciCurrent);
                                // Conl_nupcount is false only while OnChar runs, and it is set
                                // back to true both after an exception and after a normal return.
                                GText.Conl_nupcount = false;
                                try
                                {
                                    _curGText.OnChar((uint)Keys.Back, null, null); // 删除表号
                                }
                                catch (System.Exception e1)
                                {
                                    GText.Conl_nupcount = true;
                                    MessageBox.Show(e1.Message);
                                }
                                GText.Conl_nupcount = true;

                                pcnt--;

                                // The selection is rebuilt from the moved cursor to the shortened
                                // end (pcnt). SetSN then marks it as the serial range again before
                                // the selection is cleared.
                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                _curGText._urSelectedRange.EndSubIndex = pcnt;
                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex;
                                _curGText.SetSN();
                                _curGText._urSelectedRange.Clear();
                                _curGText.InvalidatePage();
                                #endregion
                                SetFocus2View();
                                if (_curGText != null)
                                    _curGText.ReFocus();
                            }
                        }
                        SetFocus2View();
                        _curGText.ReFocus();
                        // Once every recorded zero has been removed, both counters for the page
                        // are reset so a later padding starts from 0.
                        GText.InsertZeroNum[_nCurrentPage][0] = 0;
                        GText.InsertZeroNum[_nCurrentPage][1] = 0;

                    }
                    else
                    {
                        //如果在表号界面设定值小于原来的值那么需要重新设置
                        GPageItem gp = (GPageItem)_pageItems[_nCurrentPage];
                        // The digits of each serial range are read from the text itself, so the
                        // padding below is based on what is shown, not on a stored value.
                        int graphicsitemscount = gp.GraphicsItems.Count;
                        string[] str = null;
                        //循环当前页数的所有器件
                        for (int i2 = 0; i2 < graphicsitemscount; i2++)
                        {
                            GBase ixb = (GBase)gp.GraphicsItems[i2];
                            if (ixb.ObjectID == ObjectIDs.gText)
                            {
                                GText gt = (GText)ixb;
                                // str is rebuilt for each text, so only the last gText on the page
                                // supplies the serial strings. With two ranges, each string is
                                // stored in its own slot, in range order. Otherwise all digits are
                                // joined into str[0].
                                str = new string[gt._lsSNRange.Count];
                                int nRange = -1;
                                foreach (UpdateRange iu in gt._lsSNRange)
                                {
                                    nRange++;
                                    int n = iu.EndParagraphIndex;
                                    // A range is only read if its end row holds at least
                                    // EndSubIndex + 1 characters. A shorter row leaves that str
                                    // entry null.
                                    CharItem[] gd = gt.paragraphitem[n].GetRowCharItems(iu.EndRowIndex);
                                    if (gd.Length >= iu.EndSubIndex + 1)
                                    {
                                        // Reading starts one character after StartSubIndex. For
                                        // example, Start 3 and End 6 read characters 4, 5 and 6.
                                        // If Start is not below End, only the character at
                                        // EndSubIndex is read.
                                        for (int index3 = Math.Min(iu.StartSubIndex + 1, iu.EndSubIndex); index3 <= iu.EndSubIndex; index3++)
                                        {
                                            if (str.Length == 2)
                                            {
                                                str[nRange] += gd[index3].Data.ToString();
                                            }
                                            else
                                            {
                                                str[0] += gd[index3].Data.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (str != null && str.Length != 0)
                        {
                            for (int index2 = 0; index2 < str.Length; index2++)
                            {
                                if (str[index2] != "" && IsFloat(str[index2]))
                                {
                                    // 如果当前光标不在当前更新的段落中那么将当前光标变为更新的索引 那么后面设置的文好的对齐格式必须参照当前改变的段落改变
                                    // 如果当前光标已经不在表格文本框内了而且还改变了位置，别的位置就显示当前光标所在的位置上的原来的格式而是改变后才会显示的新的格式
                                    int nrecSubIndex = _curGText._ciCurrent.SubIndex;
                                    int nrecParaindex = _curGText._ciCurrent.ParagraphIndex;
                                    // 含0表的个数比当前输入框中的字符串长度大那么需要在原来的基础上再添加几个“0”
                                    if (NupCount_Value.Value.ToString().Length > str[index2].Length && cb_numtype.SelectedIndex == 1)
                                    {
                                        // Padding only happens for cb_numtype index 1. Each zero
                                        // is typed at the low end of the range in its end
                                        // paragraph, after the selection has been cleared.
                                        _curGText._urSelectedRange.Clear();
                                        _curGText._ciCurrent.ParagraphIndex = _curGText._lsSNRange[index2].EndParagraphIndex;
                                        _curGText._ciCurrent.SubIndex = Math.Min(_curGText._lsSNRange[index2].EndSubIndex, _curGText._lsSNRange[index2].StartSubIndex);
                                        // The case is the number of missing digits. For example,
                                        // NupCount_Value 100 (3 digits) with str "5" (1 digit)
                                        // gives case 2, and two zeros are inserted. A gap of 3 or
                                        // more matches no case, so nothing is padded.
                                        switch (NupCount_Value.Value.ToString().Length - str[index2].Length)
                                        {
                                            case 1:
                                                GText.CheckAddCharRet = false; // 判断是否超界是的if语句先生效
                                                _curGText.OnChar((uint)Keys.D0, 1, 0, null, null);// 判断是否超界是的if语句先生效
                                                // CheckAddCharRet was reset to false just before
                                                // OnChar, so a true value here comes from that one
                                                // insert. The change is then rolled back: the cursor
                                                // is restored, the serial marks and ranges are
                                                // removed, and the page's nupcountvalue and zero
                                                // counters are reset.
                                                if (GText.CheckAddCharRet)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = nrecParaindex;
                                                    _curGText._ciCurrent.SubIndex = nrecSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 把之前添加的表号删除掉
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;

                                                    // DigitType_Bel is cleared while the combo box is
                                                    // set back to the recorded type, so the
                                                    // SelectedIndexChanged raised by that change returns
                                                    // at once. It is set true again afterwards.
                                                    DigitType_Bel = false;
                                                    cb_numtype.SelectedIndex = GText.DigitTypeRecord[_nCurrentPage];
                                                    DigitType_Bel = true;

                                                    _curGText.InvalidatePage();
                                                    // This early return also skips the DigitTypeRecord
                                                    // update at the end, so the recorded type for the
                                                    // page stays as it was.
                                                    return;
                                                }
                                                // The counter for this range grows by one for each
                                                // zero actually inserted, so index 0 can later
                                                // remove exactly that many.
                                                GText.InsertZeroNum[_nCurrentPage][index2] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][index2].ToString()) + 1;

                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // The selection spans from one position before the
                                                // cursor to the cursor plus the range width. For
                                                // example, cursor 4 with range 3..6 gives start 3
                                                // and end 7.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex + Math.Abs(_curGText._lsSNRange[index2].EndSubIndex - _curGText._lsSNRange[index2].StartSubIndex);
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                // After the last range, all old serial marks are
                                                // removed and SetSN marks the current selection.
                                                if (index2 == str.Length - 1) // 最后一次设置完成了
                                                {

                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 把之前添加的表号删除掉
                                                    _curGText.SetSN();
                                                }
                                                else if (str.Length == 2 && str[1] != "" && IsFloat(str[1])) // 判断是否对两行都进行设置过了，如果是不进行设并关闭SN显示。反之则进行SN显示设置
                                                {
                                                    // With two ranges, SetSN is called for the first
                                                    // range only when the second already has the target
                                                    // digit count, because then no later pass will pad
                                                    // it.
                                                    if (NupCount_Value.Value.ToString().Length == str[1].Length)
                                                    {
                                                        _curGText.SetSN();
                                                    }
                                                }

                                                _curGText._urSelectedRange.Clear();
                                                break;
                                            // Two zeros are typed, each one followed by the same
                                            // overflow check and rollback as in case 1.
                                            case 2:
                                                GText.CheckAddCharRet = false; // 判断是否超界是的if语句先生效
                                                _curGText.OnChar((uint)Keys.D0, 1, 0, null, null);// 判断是否超界是的if语句先生效
                                                #region 括号超界
                                                if (GText.CheckAddCharRet)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = nrecParaindex;
                                                    _curGText._ciCurrent.SubIndex = nrecSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 把之前添加的表号删除掉
                                                    GText.nupcountvalue[_nCurrentPage] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;

                                                    DigitType_Bel = false;
                                                    cb_numtype.SelectedIndex = GText.DigitTypeRecord[_nCurrentPage];
                                                    DigitType_Bel = true;

                                                    _curGText.InvalidatePage();
                                                    return;
                                                }
                                                #endregion
                                                GText.InsertZeroNum[_nCurrentPage][index2] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][index2].ToString()) + 1;
                                                // The cursor is stepped back one place before the
                                                // second zero is typed.
                                                _curGText._ciCurrent.SubIndex -= 1;
                                                _curGText.OnChar((uint)Keys.D0, 1, 0, null, null);
                                                #region 括号超界
                                                if (GText.CheckAddCharRet)
                                                {
                                                    _curGText._ciCurrent.ParagraphIndex = nrecParaindex;
                                                    _curGText._ciCurrent.SubIndex = nrecSubIndex;
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 把之前添加的表号删除掉
                                                    GText.nupcountvalue[_nCurrentPage] = 0;

                                                    GText.InsertZeroNum[_nCurrentPage][0] = 0;
                                                    GText.InsertZeroNum[_nCurrentPage][1] = 0;
                                                    DigitType_Bel = false;
                                                    cb_numtype.SelectedIndex = GText.DigitTypeRecord[_nCurrentPage];
                                                    DigitType_Bel = true;

                                                    _curGText.InvalidatePage();
                                                    return;
                                                }
                                                #endregion
                                                GText.InsertZeroNum[_nCurrentPage][index2] = Convert.ToInt32(GText.InsertZeroNum[_nCurrentPage][index2].ToString()) + 1;

                                                // 因为是向前插入的fan这样添加表号的范围括号的位置就相对增加了一位 + 2
                                                _curGText._urSelectedRange.EndParagraphIndex = _curGText._ciCurrent.ParagraphIndex;
                                                _curGText._urSelectedRange.EndRowIndex = _curGText._ciCurrent.RowIndex;
                                                // Two zeros have been typed here, so the selection
                                                // end adds one more than in case 1: cursor 4 with
                                                // range 3..6 gives start 3 and end 8.
                                                _curGText._urSelectedRange.EndSubIndex = _curGText._ciCurrent.SubIndex + 1 + Math.Abs(_curGText._lsSNRange[index2].EndSubIndex - _curGText._lsSNRange[index2].StartSubIndex);
                                                _curGText._urSelectedRange.StartSubIndex = _curGText._ciCurrent.SubIndex - 1;

                                                if (index2 == str.Length - 1) // 最后一次设置完成了
                                                {
                                                    _curGText._lsSNRange.Clear();
                                                    _curGText.CleearSN(2); // 把之前添加的表号删除掉
                                                    _curGText.SetSN();
                                                }
                                                else if (str.Length == 2 && str[1] != "" && IsFloat(str[1])) // 判断是否两行都进行过设置过了如果是则不进行隐藏SN显示，反之则隐藏SN显示。
                                                {
                                                    if (NupCount_Value.Value.ToString().Length == str[1].Length)
                                                    {
                                                        _curGText.SetSN();
                                                    }
                                                }


                                                _curGText._urSelectedRange.Clear();
                                                break;
                                        }
                                    }

                                    // The start value is the target minus the serial number plus
                                    // 1, using the digits read before padding. For example,
                                    // NupCount_Value 100 and str "95" give 6. With two ranges, the
                                    // value from the last numeric range is the one kept.
                                    GText.nupcountvalue[_nCurrentPage] = Convert.ToInt32(NupCount_Value.Value) - Convert.ToInt32(str[index2].Trim()) + 1;
                                }
                            }
                        }
                        SetFocus2View();
                        if (_curGText != null)
                            _curGText.ReFocus();
                    }
                    // The chosen type is stored for the current page, and InsertPage gives an
                    // inserted page 0 here.
                    GText.DigitTypeRecord[_nCurrentPage] = cb_numtype.SelectedIndex; //__2013.03.15
                    pnlView.Invalidate(); //__2013.03.15
                }
            }
        }
        #endregion

        /// <summary>
        /// Maps a pair of combo-box indexes to a code from 1 to 10. cbmat 0, 1 and 3 with cbwidth 0
        /// to 2 give 1 to 3, 4 to 6 and 8 to 10, so cbmat 1 with cbwidth 2 gives 6. cbmat 2 always
        /// gives 7. cbmat 3 with any other width gives 8, while other cbmat values, or cbmat 0 or 1
        /// with another width, keep the default 1.
        /// </summary>
        private int findmat(int cbmat, int cbwidth)
        {
            int ff = 1;
            switch (cbmat)
            {
                case 0:
                    switch (cbwidth)
                    {
                        case 0: ff = 1; break;
                        case 1: ff = 2; break;
                        case 2: ff = 3; break;
                    }
                    break;
                case 1:
                    switch (cbwidth)
                    {
                        case 0: ff = 4; break;
                        case 1: ff = 5; break;
                        case 2: ff = 6; break;
                    }
                    break;
                case 2:
                    ff = 7;
                    break;
                case 3:
                    switch (cbwidth)
                    {
                        case 0: ff = 8; break;
                        case 1: ff = 9; break;
                        case 2: ff = 10; break;
                        default: ff = 8; break;
                    }
                    break;
            }
            return ff;
        }

        /// <summary>
        /// Maps a size name given in either the "No. n" or the "n号" form to n for sizes 1 to 6, so
        /// "3号" and "No. 3" both give 3. Size 7 gives 0, and so does any unlisted string.
        /// </summary>
        private int findfontsize(string str)
        {
            int ff = 0;
            switch (str)
            {
                case "No. 7":
                case "7号":
                    ff = 0;
                    break;
                case "No. 6":
                case "6号":
                    ff = 6;
                    break;
                case "No. 5":
                case "5号":
                    ff = 5;
                    break;
                case "No. 4":
                case "4号":
                    ff = 4;
                    break;
                case "No. 3":
                case "3号":
                    ff = 3;
                    break;
                case "No. 2":
                case "2号":
                    ff = 2;
                    break;
                case "No. 1":
                case "1号":
                    ff = 1;
                    break;
                default:
                    ff = 0;
                    break;
            }

            return ff;
        }

        /// <summary>
        /// Turns a 1-based size into a 0-based index when it lies between 1 and
        /// DEFAULT_PAGE_LENGTH, so size 5 gives 4. Out-of-range values, such as 0 or a negative
        /// number, give 0, the same index as size 1.
        /// </summary>
        private int getzijuindex(int size)
        {
            int index = 0;
            if (size >= 1 && size <= DEFAULT_PAGE_LENGTH)
            {
                index = size - 1;
            }
            return index;
        }
    }
}
