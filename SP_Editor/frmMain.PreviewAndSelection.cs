/*
 * Computes the automatic page length and source rectangles from the drawn items in _gItems, lays
 * out the preview panel's page slots and scroll range, and keeps the selection list, cursor shape
 * and Cut/Copy/Paste enable state in step with user actions. The length calculations test each
 * item's bound against a page rectangle stretched to the 800-point maximum in the page direction.
 * They then clamp the result between a margin-based floor and that maximum. Preview layout gives
 * each page half the preview width minus 16 pixels, and the scroll, insert and slot helpers share
 * that unit. The font builders read the text toolbar state, and the hit-index helpers turn a
 * numeric handle code into a cursor, a corner point or a signed resize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using PageSetup;
using PrintSetup;
using ElnoRa;
using MyGraphics;
using System.Collections;
using System.Resources;
using FileTypeRegist;


using System.Data.OleDb;


using SPDATA;


namespace SP_Editor
{
    public partial class frmMain : Form
    {
        /// <summary>
        /// Returns false and changes nothing when auto length is off or there are no items.
        /// Otherwise it finds the furthest edge of any item touching the page, measured from the
        /// page origin plus the trailing margin. It converts that to points, clamps it, stores it
        /// in PageSize.Length, then resets the view scroll range and repaints both the view and the
        /// preview.
        /// </summary>
        private bool UpdataCurrentPreview()
        {
            if (!_pgSetup.AutoLength || _gItems.Count == 0)
            {
                return false;
            }

            // the max length point
            float fMaxLengthPoint = 0.0f;
            // The page origin in view pixels is the margin point; the page setup offset is added
            // to it for the test rectangle.
            PointF ptPagePoint = new PointF(_ptMargin.X, _ptMargin.Y);
            PointF ptOffset = _pgSetup.GetOffsetInPoint();
            RectangleF rctPage = new RectangleF(new PointF(ptPagePoint.X + ptOffset.X, ptPagePoint.Y + ptOffset.Y),
                _pgSetup.GetRealPageSeizeInPoint());
            // PageDirection true means the length runs along X. The test rectangle is widened to
            // the 800-point maximum minus the left and right margins, converted to pixels, so
            // items past the current length still count toward the new length.
            if (_pgSetup.PageDirection)
            {
                rctPage.Width = (800f - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * WndAPI.POINTTOPIXEL;
                foreach (GBase gb in _gItems)
                {
                    RectangleF rct = (RectangleF)gb.GetBound();
                    if (rctPage.IntersectsWith(rct))
                    {
                        // Only items intersecting the stretched page contribute. If none do, the
                        // value stays 0 before the origin and margin adjustments, and the floor
                        // applied later decides the length.
                        fMaxLengthPoint = Math.Max(fMaxLengthPoint, rct.Right);
                    }

                }
                // Turns the absolute right edge into a distance from the page origin, then adds
                // the right margin so content is not flush with the page end. Example: origin X 20
                // and furthest right edge 520 give 500 pixels, plus fRight converted to pixels.
                fMaxLengthPoint -= ptPagePoint.X;
                fMaxLengthPoint += _pgSetup.PageMargin.fRight * WndAPI.POINTTOPIXEL;
            }
            else
            {
                // Same as the horizontal case, but along Y, using the top and bottom margins and
                // the items' bottom edges.
                rctPage.Height = (800f - _pgSetup.PageMargin.fTop - _pgSetup.PageMargin.fBottom) * WndAPI.POINTTOPIXEL;
                foreach (GBase gb in _gItems)
                {
                    RectangleF rct = (RectangleF)gb.GetBound();
                    if (rctPage.IntersectsWith(rct))
                    {
                        fMaxLengthPoint = Math.Max(fMaxLengthPoint, rct.Bottom);
                    }
                }
                fMaxLengthPoint -= ptPagePoint.Y;
                fMaxLengthPoint += _pgSetup.PageMargin.fBottom * WndAPI.POINTTOPIXEL;
            }

            // The margin total along the length direction sets the minimum page length below.
            float fMarginValue = 0.0f;
            if (_pgSetup.PageDirection)
            {
                fMarginValue = _pgSetup.PageMargin.fLeft + _pgSetup.PageMargin.fRight;
            }
            else
            {
                fMarginValue = _pgSetup.PageMargin.fTop + _pgSetup.PageMargin.fBottom;
            }

            // Converts pixels back to points and caps the result at 800. The next line enforces a
            // floor of the margins plus 8, but never less than 12. Example: margins 3+3 give a
            // floor of 14, and margins 1+1 give 12.
            _pgSetup.PageSize.Length = Math.Min(fMaxLengthPoint / WndAPI.POINTTOPIXEL, 800f);
            _pgSetup.PageSize.Length = Math.Max(_pgSetup.PageSize.Length, Math.Max(fMarginValue + 8f, 12f));
            _bInitializing = true;
            _bInitializing = false;
            // The offset is re-read from the page setup after the length change and rounded to
            // whole pixels, because the scroll range and later drawing use _ptOffset.
            _ptOffset = Point.Round(_pgSetup.GetOffsetInPoint());
            ResetViewScrollRang();
            pnlView.Invalidate();
            GPageItem gpg = (GPageItem)_pageItems[_nCurrentPage];
            pnlPreview.Invalidate();

            return true;
        }

        #region Scroll To Pages
        /// <summary>
        /// Scrolls the preview so that the current page's slot is at the top.
        /// </summary>
        private void ScrollCertainPageToView()
        {
            ScrollCertainPageToView(_nCurrentPage);
        }

        private void ScrollCertainPageToView(int nIndex)
        {
            // Each page slot is half of the preview width minus 16. Example: width 216 gives a
            // unit of 100, so page 3 scrolls to y 300. WinForms takes positive coordinates when
            // AutoScrollPosition is set.
            int unit = (pnlPreview.Width - 16) / 2;
            Point pt = new Point(0, unit * nIndex);
            pnlPreview.AutoScrollPosition = pt;
        }

        private void RefreshPreview(int nIndex)
        {
        }
        #endregion

        #region Selection
        //clear selected items
        private void DropSelection()
        {
            // Each selected item's area is invalidated in client coordinates before its IsSelected
            // flag is cleared, so the next paint removes its selection marks. The list is then
            // emptied and its capacity trimmed.
            GBase gb = null;
            for (int i = 0; i < _selectedItems.Count; i++)
            {
                gb = (GBase)_selectedItems[i];
                pnlView.Invalidate(RegionToClient(gb.GetRgn()));
                gb.IsSelected = false;
            }
            _selectedItems.Clear();
            _selectedItems.TrimToSize();

            GC.Collect();
        }

        //Set SelectItem
        private void SetSelectedItems(GBase gb, Keys key)
        {
            // Handles the click target gb. If gb is flagged selected and the key is Control or
            // Shift, gb is added to the selection. If gb is flagged selected and no modifier is
            // given, gb alone becomes the selection. If gb is not flagged, a listed gb is removed,
            // and an unlisted gb drops the whole selection. A null gb drops everything.
            if (gb != null)
            {
                if (gb.IsSelected)
                {
                    // The key is compared against Keys.ControlKey and Keys.ShiftKey themselves,
                    // not against modifier flags, so callers must pass those exact values to
                    // extend a selection.
                    if (key == Keys.ControlKey || key == Keys.ShiftKey)
                    {
                        _selectedItems.Add(gb);
                    }
                    else
                    {
                        // gb is taken out of the list before DropSelection runs. That way
                        // DropSelection does not clear gb's IsSelected flag or invalidate it, and
                        // gb is then re-added as the only selected item.
                        int index = _selectedItems.IndexOf(gb);
                        if (index != -1)
                        {
                            _selectedItems.RemoveAt(index);
                        }
                        DropSelection();
                        _selectedItems.Add(gb);
                    }
                }
                else
                {
                    // gb is not flagged as selected: if it is still listed it is removed, which
                    // toggles it off; otherwise the click cleared the selection.
                    int index = _selectedItems.IndexOf(gb);
                    if (index != -1)
                    {
                        _selectedItems.RemoveAt(index);
                    }
                    else
                    {
                        DropSelection();
                    }
                }
            }
            else
            {
                DropSelection();
            }
            // Cut and Copy follow whether anything is selected. Paste is worked out separately
            // through CanPaste, so it can stay enabled with an empty selection.
            if (_selectedItems.Count > 0)
            {
                //enable the popupmenu
                mniEditCopy.Enabled = true;
                tsbComCopy.Enabled = true;
                mniEditCut.Enabled = true;
                tsbComCut.Enabled = true;
            }
            else
            {
                mniEditCopy.Enabled = false;
                tsbComCopy.Enabled = false;
                mniEditCut.Enabled = false;
                tsbComCut.Enabled = false;
            }
            //set paste enabled
            mniEditPaste.Enabled = CanPaste();
            tsbComPaste.Enabled = mniEditPaste.Enabled;
        }
        #endregion




        /// <summary>
        /// Sets the toolbar button and the menu item for each of Cut, Copy and Paste, keeping each
        /// pair in agreement.
        /// </summary>
        private void SetCutCopyPasteState(bool bCut, bool bCopy, bool bPaste)
        {
            //cut
            tsbComCut.Enabled = bCut;
            mniEditCut.Enabled = bCut;
            //copy
            tsbComCopy.Enabled = bCopy;
            mniEditCopy.Enabled = bCopy;
            //paste
            tsbComPaste.Enabled = bPaste;
            mniEditPaste.Enabled = bPaste;
        }

        /// <summary>
        /// nFlag is a bit mask: 1 updates Cut, 2 updates Copy and 4 updates Paste, and commands
        /// whose bit is clear keep their state. Example: nFlag 5 updates Cut and Paste and leaves
        /// Copy unchanged.
        /// </summary>
        private void SetCutCopyPasteState(bool bCut, bool bCopy, bool bPaste, int nFlag)
        {
            //cut
            if ((nFlag & 1) == 1)
            {
                tsbComCut.Enabled = bCut;
                mniEditCut.Enabled = bCut;
            }
            //copy
            if ((nFlag & 2) == 2)
            {
                tsbComCopy.Enabled = bCopy;
                mniEditCopy.Enabled = bCopy;
            }
            //paste
            if ((nFlag & 4) == 4)
            {
                tsbComPaste.Enabled = bPaste;
                mniEditPaste.Enabled = bPaste;
            }
        }

        /// <summary>
        /// Adds a page after the page held in _nCertainPage and returns the new page's index.
        /// </summary>
        private int AddNewPageItem()
        {
            return AddNewPageItem(_nCertainPage);
        }

        /// <summary>
        /// With nCertainIndex -1, or pointing at the last page, the new page is appended. Otherwise
        /// it is inserted directly after that index. Example: with 5 pages and nCertainIndex 1, the
        /// new page lands at index 2 and the old pages 2–4 shift to 3–5.
        /// </summary>
        private int AddNewPageItem(int nCertainIndex)
        {
            // The slot height is the preview width minus 16, the same unit the scroll helpers use.
            int height = pnlPreview.Width - 16;

            GPageItem gp = new GPageItem();
            // The new page item's Parent is set to the view panel before it is added.
            gp.Parent = pnlView;
            int nPageIndex = 0;
            if (nCertainIndex != -1 && nCertainIndex != _pageItems.Count - 1)
            {
                nPageIndex = nCertainIndex + 1;
                _pageItems.Insert(nPageIndex, gp);
            }
            else
            {
                nPageIndex = _pageItems.Add(gp);
            }

            Rectangle rt = new Rectangle(18,
                height * nPageIndex / 2 + 5 + 2,
                height - DEFAULT_PAGE_LENGTH,
                height / 2 - 8);
            rt.Inflate(-4, -2);
            // When a position was requested, every slot is recomputed through ResetDestRect,
            // because inserting a page moves the pages after it.
            if (nCertainIndex != -1)
            {
                ResetDestRect();
            }
            return nPageIndex;
        }

        /// <summary>
        /// Walks every page and recomputes its slot from its index. Repainting the preview depends
        /// on bRefresh.
        /// </summary>
        private bool ResetDestRect()
        {
            int height = pnlPreview.Width - 16;
            bool bRefresh = false;
            for (int i = 0; i < _pageItems.Count; i++)
            {
                // The slot for page i starts at x 18 and y i*height/2+7, and Inflate(-4,-2)
                // shrinks it by 4 pixels on each side and 2 on top and bottom. Example: height 200
                // and page 2 give y 207, which becomes 209, and a height of 92, which becomes 88.
                Rectangle rt = new Rectangle(18,
                 height * i / 2 + 5 + 2,
                 height - DEFAULT_PAGE_LENGTH,
                 height / 2 - 8);
                rt.Inflate(-4, -2);
                GPageItem gp = (GPageItem)_pageItems[i];
            }

            if (bRefresh)
            {
                pnlPreview.Invalidate();
            }

            return bRefresh;
        }
        /// <summary>
        /// Returns the view-pixel rectangle covering the printable content. It starts at the margin
        /// point plus the offset and takes the rounded valid sub-page size. With several sub-pages,
        /// the rectangle grows across the page direction: along Y when PageDirection is true,
        /// otherwise along X.
        /// </summary>
        private System.Drawing.Rectangle GetSourceRect(PageSetup.PageSetupInfo pgSetup)
        {
            Rectangle rtSource = new Rectangle(new Point(_ptMargin.X + _ptOffset.X, _ptMargin.Y + _ptOffset.Y),
                Size.Round(pgSetup.GetSubPageValidSize()));

            if (pgSetup.SubPageCount > 1)
            {
                int nMargin = 0;
                if (!pgSetup.UniteSubPages)
                {
                    if (pgSetup.PageDirection)
                    {
                        // Separate sub-pages are laid end to end with a gap of the two cross
                        // margins between them, rounded to whole pixels. Example: 3 sub-pages of
                        // height 100 with a 10-pixel gap give 3*100 + 10*2 = 320.
                        nMargin = (int)((pgSetup.PageMargin.fTop + pgSetup.PageMargin.fBottom) * WndAPI.POINTTOPIXEL + 0.5f);
                        rtSource.Height = rtSource.Height * pgSetup.SubPageCount + nMargin * (pgSetup.SubPageCount - 1);
                    }
                    else
                    {
                        nMargin = (int)((pgSetup.PageMargin.fLeft + pgSetup.PageMargin.fRight) * WndAPI.POINTTOPIXEL + 0.5f);
                        rtSource.Width = rtSource.Width * pgSetup.SubPageCount + nMargin * (pgSetup.SubPageCount - 1);
                    }
                }
                else
                {
                    // United sub-pages overlap by UnitedWidth at each seam, so that overlap is
                    // subtracted. Example: 3 sub-pages of 100 with a 5-pixel overlap give 300 - 10
                    // = 290.
                    nMargin = (int)(pgSetup.UnitedWidth * WndAPI.POINTTOPIXEL + 0.5f);
                    if (pgSetup.PageDirection)
                    {
                        rtSource.Height = rtSource.Height * pgSetup.SubPageCount - nMargin * (pgSetup.SubPageCount - 1);
                    }
                    else
                    {
                        rtSource.Width = rtSource.Width * pgSetup.SubPageCount - nMargin * (pgSetup.SubPageCount - 1);
                    }
                }
            }
            return rtSource;
        }

        /// <summary>
        /// Auto-length version of GetSourceRect. It falls back to the fixed size when auto length
        /// is off or items is empty. Otherwise it runs the same furthest-edge scan as
        /// UpdataCurrentPreview, but in pixels, and replaces only the length dimension of the fixed
        /// rectangle. The page setup is not modified.
        /// </summary>
        private System.Drawing.Rectangle GetSourceRect(PageSetup.PageSetupInfo pgSetup, ArrayList items)
        {
            if (!pgSetup.AutoLength || items.Count == 0)
            {
                return GetSourceRect(pgSetup);
            }

            // the max length point
            float fMaxLengthPoint = 0.0f;
            PointF ptPagePoint = new PointF(_ptMargin.X, _ptMargin.Y);
            PointF ptOffset = pgSetup.GetOffsetInPoint();
            RectangleF rctPage = new RectangleF(new PointF(ptPagePoint.X + ptOffset.X, ptPagePoint.Y + ptOffset.Y),
                pgSetup.GetRealPageSeizeInPoint());
            if (pgSetup.PageDirection)
            {
                rctPage.Width = (800f - pgSetup.PageMargin.fLeft - pgSetup.PageMargin.fRight) * WndAPI.POINTTOPIXEL;
                foreach (GBase gb in items)
                {
                    RectangleF rct = (RectangleF)gb.GetBound();
                    if (rctPage.IntersectsWith(rct))
                    {
                        fMaxLengthPoint = Math.Max(fMaxLengthPoint, rct.Right);
                    }

                }
                fMaxLengthPoint -= ptPagePoint.X;
                fMaxLengthPoint += pgSetup.PageMargin.fRight * WndAPI.POINTTOPIXEL;
            }
            else
            {
                rctPage.Height = (800f - pgSetup.PageMargin.fTop - pgSetup.PageMargin.fBottom) * WndAPI.POINTTOPIXEL;
                foreach (GBase gb in items)
                {
                    RectangleF rct = (RectangleF)gb.GetBound();
                    if (rctPage.IntersectsWith(rct))
                    {
                        fMaxLengthPoint = Math.Max(fMaxLengthPoint, rct.Bottom);
                    }
                }
                fMaxLengthPoint -= ptPagePoint.Y;
                fMaxLengthPoint += pgSetup.PageMargin.fBottom * WndAPI.POINTTOPIXEL;
            }

            float fMarginValue = 0.0f;
            if (pgSetup.PageDirection)
            {
                fMarginValue = pgSetup.PageMargin.fLeft + pgSetup.PageMargin.fRight;
            }
            else
            {
                fMarginValue = pgSetup.PageMargin.fTop + pgSetup.PageMargin.fBottom;
            }

            // Clamps in pixels: at most 800 points, and at least the margins plus 8 points or 12
            // points, whichever is larger, each converted by POINTTOPIXEL.
            fMaxLengthPoint = Math.Min(fMaxLengthPoint, 800f * WndAPI.POINTTOPIXEL);
            fMaxLengthPoint = Math.Max(fMaxLengthPoint, Math.Max(fMarginValue + 8f, 12f) * WndAPI.POINTTOPIXEL);

            Rectangle rtRet = GetSourceRect(pgSetup);
            if (pgSetup.PageDirection)
            {
                // Adds 0.5 before truncating, so the pixel length is rounded to the nearest whole
                // pixel. Only the length axis changes; the cross size from the fixed rectangle is
                // kept.
                rtRet.Width = (int)(fMaxLengthPoint + 0.5f);
            }
            else
            {
                rtRet.Height = (int)(fMaxLengthPoint + 0.5f);
            }

            return rtRet;



        }
        private void ResetSourceRect()
        {
            GPageItem gpg = null;
            for (int i = 0; i < _pageItems.Count; i++)
            {
                gpg = (GPageItem)_pageItems[i];
            }
        }

        private void ResetSourceRect(Rectangle rect)
        {
            GPageItem gpg = null;
            for (int i = 0; i < _pageItems.Count; i++)
            {
                gpg = (GPageItem)_pageItems[i];
            }

            pnlPreview.Invalidate();
        }

        private void ResetSourceRect(int nIndex, Rectangle rect)
        {
            if (nIndex < 0 || nIndex >= _pageItems.Count)
            {
                return;
            }
            GPageItem gpg = (GPageItem)_pageItems[nIndex];
        }



        /// <summary>
        /// The scroll height is one half-width unit per page plus DEFAULT_PAGE_LENGTH. Example:
        /// width 216 and 4 pages give 400 + DEFAULT_PAGE_LENGTH. The lock on the form serializes
        /// this with any other code that locks on it.
        /// </summary>
        private void ResetPreviewScrollRange()
        {
            lock (this)
            {
                int nValue = (pnlPreview.Width - 16) / 2 * _pageItems.Count + DEFAULT_PAGE_LENGTH;
                pnlPreview.AutoScrollMinSize = new Size(0, nValue);
            }
        }

        /// <summary>
        /// Same scroll height, but computed for a page count given by the caller rather than the
        /// current list size, followed by a preview repaint.
        /// </summary>
        private void ResetPreviewScrollRange(int nPageCouont)
        {
            int nUnit = (pnlPreview.Width - 16) / 2;
            int nValue = nUnit * nPageCouont + DEFAULT_PAGE_LENGTH;
            pnlPreview.AutoScrollMinSize = new Size(0, nValue);

            int height = pnlPreview.Width - 16;

            for (int i = 0; i < _pageItems.Count; i++)
            {
                Rectangle rt = new Rectangle(18, height * i / 2 + 5 + 2, height - DEFAULT_PAGE_LENGTH, height / 2 - 8);
                rt.Inflate(-4, -2);
                GPageItem gp = (GPageItem)_pageItems[i];
            }

            pnlPreview.Invalidate();
        }
        #region Set Cursor
        /// <summary>
        /// Scans the items from last to first, so the last item in _gItems whose region holds the
        /// point wins. Table items are skipped. The index from that item's HitTest picks the
        /// cursor, and -1 is used when no item contains the point.
        /// </summary>
        private void SetCursor(Point pt)
        {
            int nHitIndex = -1;
            for (int i = _gItems.Count - 1; i >= 0; i--)
            {
                GBase gtemp = (GBase)_gItems[i];
                if (gtemp.PtInRgn(pt) && gtemp.ObjectID != ObjectIDs.Table)
                {
                    nHitIndex = ((GBase)_gItems[i]).HitTest(pt);
                    break;
                }
            }
            SetCursor(nHitIndex);
        }

        /// <summary>
        /// Maps a hit index to a cursor. -1 and 27 give the plain cursor and 0 gives move. Corners
        /// 1 and 3 give NW-SE and corners 2 and 4 give NE-SW. Edges 5 and 7 give N-S and edges 6
        /// and 8 give W-E. 9 and 20 give the text beam, 10–13 rotate and 14 rotating. 21 and 22
        /// give the split cursors, 23–25 cell, column and row, and 26 size-all. 15–19 and unknown
        /// values leave the cursor unchanged.
        /// </summary>
        private void SetCursor(int nIndex)
        {
            switch (nIndex)
            {
                case -1:
                    pnlView.Cursor = _csrNone;
                    break;
                case 0:
                    pnlView.Cursor = _csrMove;
                    break;
                case 1:
                    pnlView.Cursor = Cursors.SizeNWSE;
                    break;
                case 2:
                    pnlView.Cursor = Cursors.SizeNESW;
                    break;
                case 3:
                    pnlView.Cursor = Cursors.SizeNWSE;
                    break;
                case 4:
                    pnlView.Cursor = Cursors.SizeNESW;
                    break;
                case 5:
                    pnlView.Cursor = Cursors.SizeNS;
                    break;
                case 6:
                    pnlView.Cursor = Cursors.SizeWE;
                    break;
                case 7:
                    pnlView.Cursor = Cursors.SizeNS;
                    break;
                case 8:
                    pnlView.Cursor = Cursors.SizeWE;
                    break;
                case 9:
                    pnlView.Cursor = Cursors.IBeam;
                    break;
                case 10:    //Rotate
                case 11:
                case 12:
                case 13:
                    pnlView.Cursor = _csrRotate;
                    break;
                case 14:
                    pnlView.Cursor = _csrRotating;
                    break;
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                    break;
                case 20:
                    pnlView.Cursor = Cursors.IBeam;
                    break;
                case 21:
                    pnlView.Cursor = Cursors.VSplit;
                    break;
                case 22:
                    pnlView.Cursor = Cursors.HSplit;
                    break;
                case 23:
                    pnlView.Cursor = _csrCell;
                    break;
                case 24:
                    pnlView.Cursor = _csrColumn;
                    break;
                case 25:
                    pnlView.Cursor = _csrRow;
                    break;
                case 26:
                    pnlView.Cursor = Cursors.SizeAll;
                    break;
                case 27:
                    pnlView.Cursor = _csrNone;
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Sets the view cursor for a newly chosen tool. All drawing tools share the cross cursor.
        /// Size and Rotate keep whatever cursor is already set, because hit testing chooses those
        /// cursors.
        /// </summary>
        private void CurrentJobChanged(CurrentJobs job)
        {
            switch (job)
            {
                case CurrentJobs.None:
                case CurrentJobs.Select:
                    pnlView.Cursor = _csrNone;
                    break;
                case CurrentJobs.Move:
                    pnlView.Cursor = _csrMove;
                    break;
                case CurrentJobs.Text:
                    pnlView.Cursor = Cursors.IBeam;
                    break;
                case CurrentJobs.DrawLine:
                case CurrentJobs.Rectangle:
                case CurrentJobs.Ellipse:
                case CurrentJobs.FreeLine:
                case CurrentJobs.Polygon:
                    pnlView.Cursor = Cursors.Cross;
                    break;
                case CurrentJobs.Size:
                    break;
                case CurrentJobs.Rotate:
                    break;
            }
        }

        #region CreateFonts
        /// <summary>
        /// Builds a TFont from the text toolbar. When no size is selected in the size combo, the
        /// size comes from GetMaxFontSize, based on the row count and the page width, instead of
        /// _fCurrentFontSize. The selected font name must exist, since SelectedItem is
        /// dereferenced.
        /// </summary>
        private TFont CurrentFont()
        {
            string strFontName = tsbTextFontNameCmb.SelectedItem.ToString();
            float fontSize = _fCurrentFontSize;
            if (tsbTextFontSizeCmb.SelectedIndex == -1)
            {
                fontSize = GetMaxFontSize(this.GetRowCountSet(), (int)_pgSetup.PageSize.Width);
            }

            FontStyle fontStyle = FontStyle.Regular;
            // This single font name always gets an italic base style; Bold and Italic from the
            // toolbar are then combined into it.
            if(strFontName == "Vivaldi")
            {
                fontStyle = FontStyle.Italic;
            }
            
            if (tsbTextBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }

            TFont tFont = new TFont(new Font(strFontName, fontSize, fontStyle,
                GraphicsUnit.Point, (byte)4));
            tFont.UnderLine = tsbTextUnderLine.Checked;
            tFont.Rim = tsbTextRim.Checked;

            // The first checked effect entry wins, and its Tag is read as a TextEffect number. If
            // no entry is checked, the TFont keeps its own default effect.
            foreach (ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
            {
                if (tsi.Checked)
                {
                    tFont.Effect = (TextEffect)Convert.ToInt32(tsi.Tag);
                    break;
                }
            }

            // A shadow Tag of -1 turns shading off. Any other value turns shading on and is used
            // as the hatch style. As with effects, the first checked entry decides, and nothing
            // changes when none is checked.
            foreach (ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
            {
                if (tsi.Checked)
                {
                    int n = Convert.ToInt32(tsi.Tag.ToString());
                    if (n == -1)
                    {
                        tFont.Shading = false;
                        break;
                    }
                    tFont.Shading = true;
                    tFont.ShadingStyle = (WndAPI.HatchStyles)n;
                    break;
                }
            }
            // While a text object is being edited, its vertical settings are carried into the new
            // font so that changing font options keeps its orientation.
            if (_curGText != null)
            {
                tFont.Vertical = _curGText.VerticalText;
                tFont.VerticalType = _curGText.VerticalType;
            }

            return tFont;
        }
        /// <summary>
        /// Builds the font the same way as CurrentFont, but without the italic rule for one font
        /// name and without copying vertical settings from the current text object.
        /// </summary>
        private TFont CurrentFontForExcel()
        {
            string strFontName = tsbTextFontNameCmb.SelectedItem.ToString();
            float fontSize = _fCurrentFontSize;
            if (tsbTextFontSizeCmb.SelectedIndex == -1)
            {
                fontSize = GetMaxFontSize(this.GetRowCountSet(), (int)_pgSetup.PageSize.Width);
            }

            FontStyle fontStyle = FontStyle.Regular;

            if (tsbTextBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }

            TFont tFont = new TFont(new Font(strFontName, fontSize, fontStyle,
                GraphicsUnit.Point, (byte)4));
            tFont.UnderLine = tsbTextUnderLine.Checked;
            tFont.Rim = tsbTextRim.Checked;

            foreach (ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
            {
                if (tsi.Checked)
                {
                    tFont.Effect = (TextEffect)Convert.ToInt32(tsi.Tag);
                    break;
                }
            }

            foreach (ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
            {
                if (tsi.Checked)
                {
                    int n = Convert.ToInt32(tsi.Tag.ToString());
                    if (n == -1)
                    {
                        tFont.Shading = false;
                        break;
                    }
                    tFont.Shading = true;
                    tFont.ShadingStyle = (WndAPI.HatchStyles)n;
                    break;
                }
            }

            return tFont;
        }

        /// <summary>
        /// Builds a font from a given name and size plus the toolbar styles. When no size is
        /// selected in the combo, the size comes from GetDefaultFontSize instead of the argument.
        /// </summary>
        private TFont CurrentFont_Record(string name, float size, int current)
        {
            string strFontName = name;
            float fontSize = size;
            if (tsbTextFontSizeCmb.SelectedIndex == -1)
            {
                fontSize = GetDefaultFontSize(this.GetRowCountSet(), (int)_pgSetup.PageSize.Width);
            }

            FontStyle fontStyle = FontStyle.Regular;
            
            if (tsbTextBold.Checked)
            {
                fontStyle |= FontStyle.Bold;
            }
            if (tsbTextItalic.Checked)
            {
                fontStyle |= FontStyle.Italic;
            }

            TFont rFont = new TFont(new Font(strFontName, fontSize, fontStyle,
                GraphicsUnit.Point, (byte)4));
            rFont.UnderLine = tsbTextUnderLine.Checked;
            rFont.Rim = tsbTextRim.Checked;

            // Set_Vertical_new
            if (GText.RecordFont != null)
            {
                if (GText.RecordFont.Count > 0)
                {
                    rFont.Vertical = GText.RecordFont[current].Vertical;
                    rFont.VerticalType = GText.RecordFont[current].VerticalType;
                }
                else
                {
                    rFont.Vertical = tsbTextVertical.Checked;
                    if (tsbTextVertical.Checked)
                    {
                        // Both the Chinese and Korean language settings choose VerticalChinese.
                        // For any other language, VerticalType is left at the TFont default even
                        // when vertical is checked.
                        if (Language == LanguageDef.LAN_CHS)
                        {
                            rFont.VerticalType = VerticalTextType.VerticalChinese;
                        }
                        else if (Language == LanguageDef.LAN_KOR)
                        {
                            rFont.VerticalType = VerticalTextType.VerticalChinese;
                        }
                    }
                    else
                    {
                        rFont.VerticalType = VerticalTextType.NonVertical;
                    }
                }
            }
            else
            {
                rFont.Vertical = tsbTextVertical.Checked;
                if (tsbTextVertical.Checked)
                {
                    if (Language == LanguageDef.LAN_CHS)
                    {
                        rFont.VerticalType = VerticalTextType.VerticalChinese;
                    }
                    else if (Language == LanguageDef.LAN_KOR)
                    {
                        rFont.VerticalType = VerticalTextType.VerticalChinese;
                    }
                }
                else
                {
                    rFont.VerticalType = VerticalTextType.NonVertical;
                }
            }
            // A checked effect turns shading on, unless that effect's name is None. The shadow
            // loop below runs afterwards and can override Shading again, so the shadow menu has
            // the final say when one of its entries is checked.
            foreach (ToolStripMenuItem tsi in tsbTextEffect.DropDownItems)
            {
                if (tsi.Checked)
                {
                    rFont.Effect = (TextEffect)Convert.ToInt32(tsi.Tag);
                    TextEffect te = rFont.Effect;
                    if (te.ToString() == "None")
                    {
                        rFont.Shading = false;
                        break;
                    }
                    rFont.Shading = true;
                    break;
                }
            }

            foreach (ToolStripMenuItem tsi in tsbTextShadow.DropDownItems)
            {
                if (tsi.Checked)
                {
                    int n = Convert.ToInt32(tsi.Tag.ToString());
                    if (n == -1)
                    {
                        rFont.Shading = false;
                        break;
                    }
                    rFont.Shading = true;
                    rFont.ShadingStyle = (WndAPI.HatchStyles)n;
                    break;
                }
            }

            return rFont;
        }
        #endregion

        #region HitAreas
        //Draw SelItem Area
        private Point GetHitPoint(Rectangle rt, int nHit)
        {
            Point pt = rt.Location;
            switch (nHit)
            {
                case 2:
                    pt.X = rt.Right;
                    break;
                case 3:
                    pt.X = rt.Right;
                    pt.Y = rt.Bottom;
                    break;
                case 4:
                    pt.Y = rt.Bottom;
                    break;
                case 1:
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    break;
                case 8:
                    break;
                default:
                    break;
            }
            return pt;
        }
        #endregion

        #region SizeItem
        //CX,CY
        private Size MakeSameScaleCXCY(Point ptMouse, Point ptPre, float fx, float fy, Size szItem, int nHit)
        {

            float fRadio = Math.Max(Math.Abs(fx), Math.Abs(fy));
            Size sz = Size.Empty;
            sz.Width = (int)(szItem.Width * fRadio);
            sz.Height = (int)(szItem.Height * fRadio);
            Point ptj = ptPre;
            switch (nHit)
            {
                // Corners 1 and 3 negate both sides when the mouse is left of or above the
                // reference point, which flips the box diagonally.
                case 1:
                    if (ptMouse.X < ptj.X || ptMouse.Y < ptj.Y)
                    {
                        sz.Width = -sz.Width;
                        sz.Height = -sz.Height;
                    }
                    break;
                case 2:
                    // Corners 2 and 4 negate only the height when the mouse is right of and above
                    // the reference point, or on it. Otherwise they negate only the width. Edge
                    // handles 5–8 and other codes keep both sides positive.
                    if (ptMouse.X >= ptj.X && ptMouse.Y <= ptj.Y)
                    {
                        sz.Height = -sz.Height;
                    }
                    else
                    {
                        sz.Width = -sz.Width;
                    }
                    break;
                case 3:
                    if (ptMouse.X < ptj.X || ptMouse.Y < ptj.Y)
                    {
                        sz.Width = -sz.Width;
                        sz.Height = -sz.Height;
                    }
                    break;
                case 4:
                    if (ptMouse.X >= ptj.X && ptMouse.Y <= ptj.Y)
                    {
                        sz.Height = -sz.Height;
                    }
                    else
                    {
                        sz.Width = -sz.Width;
                    }
                    break;
                case 5:

                    break;
                case 6:

                    break;
                case 7:

                    break;
                case 8:

                    break;
                default:
                    break;
            }
            return sz;
        }
        //square
        private Rectangle MakeSquare(Point pt1, Point pt2)
        {
            RectangleF rtf = WndAPI.RectAny(pt1, pt2);
            if(pt2.X >= pt1.X && pt2.Y >= pt1.Y)
            {
                if (rtf.Width >= rtf.Height)
                {
                    rtf.Height = rtf.Width;
                }
                else
                {
                    rtf.Width = rtf.Height;
                }
            }
            else if(pt2.X <= pt1.X && pt2.Y <= pt1.Y)
            {
                if (rtf.Width >= rtf.Height)
                {
                    // Dragging up and left: Y, or X in the other branch, moves back by the size
                    // difference while the size grows by the same amount, so the bottom and right
                    // edges do not move. Example: width 6 and height 10 give X -= 4 and width 10.
                    rtf.Y -= rtf.Width - rtf.Height;
                    rtf.Height = rtf.Width;
                }
                else
                {
                    rtf.X -= rtf.Height - rtf.Width;
                    rtf.Width = rtf.Height;
                }
            }
            else if (pt2.X > pt1.X && pt2.Y < pt1.Y)
            {
                if (rtf.Width >= rtf.Height)
                {
                    // Dragging up and right: only the vertical growth has to shift the top edge
                    // upward; horizontal growth extends to the right without moving X.
                    rtf.Y -= rtf.Width - rtf.Height;
                    rtf.Height = rtf.Width;
                }
                else
                {  
                    rtf.Width = rtf.Height;
                }
            }
            else if (pt2.X < pt1.X && pt2.Y > pt1.Y)
            {
                if (rtf.Width >= rtf.Height)
                {
                    rtf.Height = rtf.Width;
                }
                else
                {
                    // Dragging down and left: only the horizontal growth shifts X left; vertical
                    // growth extends downward.
                    rtf.X -= rtf.Height - rtf.Width;
                    rtf.Width = rtf.Height;
                }
            }
            return Rectangle.Truncate(rtf);
        }
        #endregion

        #region Delete Items
        //delete all selected items
        private void DeleteSelectedItems()
        {
            if (_selectedItems.Count == 0)
            {
                return;
            }
            

            Region rgnUp = new Region(Rectangle.Empty);
            GBase gb = null;
            for (int i = 0; i < _selectedItems.Count; i++)
            {
                gb = (GBase)_selectedItems[i];
                rgnUp.Union(gb.GetRgn());
                // For ellipses and rectangles, the bound is added to the region as well, so the
                // repaint covers the whole bounding box and not just the item's region.
                if (gb.ObjectID == ObjectIDs.Ellipse || gb.ObjectID == ObjectIDs.Rectangle)
                {
                    rgnUp.Union(gb.GetBound());
                }
                _gItems.Remove(gb);
            }

            pnlView.Invalidate(RegionToClient(rgnUp));
            _gItems.TrimToSize();
            // Passing null clears the selection list and refreshes the Cut/Copy/Paste state in one
            // step.
            SetSelectedItems(null, Keys.None);
            RefreshPreview(_nCurrentPage);
            UpdataPageLen();           
        }
        #endregion

 

        #region Paste

        //Check can Paste
        private bool CanPaste()
        {
            // Paste is judged against the clipboard only while a text object is active; with no
            // text object the method always returns true. The clipboard is read both as an
            // ArrayList of items and as plain text.
            if (_curGText != null)
            {
                // Mono gives null for an empty clipboard where Windows gives an empty object.
                IDataObject dataObject = Clipboard.GetDataObject() ?? new DataObject();
                System.Collections.ArrayList al = (System.Collections.ArrayList)
                    dataObject.GetData(typeof(System.Collections.ArrayList));

                List<CharItem> cil = null;

                string strTemp = (string)dataObject.GetData(DataFormats.StringFormat);
                char[] rq = new char[] { '\n', '\r' };
                if (al != null && al.Count > 0)
                {
                    // Paste is allowed as soon as any listed item is one of the shape, scan, wave,
                    // light-dot or font-effect object types. If an entry is not a GBase, the cast
                    // throws, the exception is swallowed, and the check falls through to the
                    // character-list path.
                    try
                    {
                        bool bFlag = false;
                        for (int i = 0; i < al.Count; i++)
                        {
                            GBase gb = (GBase)al[i];
                            if (gb.ObjectID == ObjectIDs.ImageSPText) //mSPText
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.Wave)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.LightDot)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.Line)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.Rectangle)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.Scan)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.Ellipse)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.FontTrill)
                            {
                                bFlag = true;
                                break;
                            }

                            if (gb.ObjectID == ObjectIDs.FontSpark)
                            {
                                bFlag = true;
                                break;
                            }
                        }
                        if (bFlag == true)
                        {
                            return true;
                        }
                    }
                    catch
                    {
                    }

                    // Each entry is converted with as, so entries that are not CharItem become
                    // null entries rather than throwing. Any non-empty ArrayList therefore
                    // produces a non-empty list here.
                    cil = new List<CharItem>();
                    try
                    {
                        for (int i = 0; i < al.Count; i++)
                        {
                            cil.Add(al[i] as CharItem);
                        }
                    }
                    catch
                    {
                        cil = null;
                    }
                }

                // Final decision. Paste is refused when neither a list nor text exists, when only
                // text exists and is empty after trimming CR/LF, or when only an empty list
                // exists. When both exist, paste is refused only if both are empty.
                if (cil == null && strTemp == null) //不能粘帖
                {
                    return false;
                }
                else if (cil == null && strTemp != null) //有字符串
                {
                    strTemp = strTemp.Trim(rq);
                    if (strTemp == "") //空字符串
                    {
                        return false;
                    }
                }
                else if (cil != null && strTemp == null) //有内码数据
                {
                    if(cil.Count == 0)
                    {
                        return false;
                    }
                }
                else //都有数据
                {
                    strTemp = strTemp.Trim(rq);
                    if(cil.Count == 0)
                    {
                        cil = null;
                    }

                    if (cil == null && strTemp == "")
                    {
                        return false;
                    }
                }  
            }

            return true;
        }
        #endregion

    }
}
