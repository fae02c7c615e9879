/*
 * Aligns the selected graphic items of the editor form to the left, centre or right, or to the
 * top, centre or bottom, of the page or of the sub-page each item lies on. It also moves selected
 * items to the end or the start of the item list (send to top or bottom) and handles the text
 * popup menu: cut, copy, paste, row spacing and character spacing. Two helpers recompute the auto
 * page length from text widths and re-place text items on the page. All the handlers work on
 * shared form state: _selectedItems, _gItems, _curGText, _pgSetup and the _ptMargin/_ptOffset
 * shifts. Every layout handler first ends any text edit in progress, then moves items while
 * collecting their old and new regions. It finishes by invalidating that region and refreshing the
 * current page preview.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;

using PageSetup;
using PrintSetup;
using MyGraphics;
using ElnoRa;

namespace SelriZo
{
	/// <summary>
	/// frmMain 的摘要说明。
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Left-aligns every selected item. In sub-page mode each item goes to the left edge of the
        /// sub-page it overlaps; otherwise all items go to the left edge of the whole page, offset
        /// by margin and scroll offset.
        /// </summary>
        private void tsbLayoutHLeft_Click(object sender, System.EventArgs e)
        {
            // Takes the form's monitor so other code that locks on this form cannot run the
            // alignment at the same time. A lock is re-entrant on the same thread, so the nested
            // calls made by the centre handlers do not block.
            lock (this)
            {
                // With nothing selected the handler returns before ending any text edit and
                // repaints nothing.
                if (_selectedItems.Count <= 0)
                {
                    return;
                }

                // Ends a text edit in progress before moving anything. A text item left empty is
                // removed from _gItems and the selection is cleared. The tools, the vertical-text
                // button and the two paste controls are then reset to their non-editing state.
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    this.tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }

                // Starts empty and collects each item's region before and after its move. The
                // single invalidation at the end then repaints both the old and the new area.
                Region updateRgn = new Region(Rectangle.Empty);
                // Sub-page mode applies only when there is more than one sub-page and they are not
                // united; a single or united page uses the else branch with one page-wide target.
                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    // All sub-page rectangles share one size, the valid sub-page size truncated to
                    // whole units by ToSize.
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        // The sub-page location is rounded to a whole point, then shifted by
                        // _ptMargin so the rectangle can be compared with item bounds from
                        // GetBound.
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    int newPos = this._ptMargin.X + this._ptOffset.X + 1;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        // The first sub-page whose rectangle intersects the item's bound is the
                        // target. For example, with sub-pages at X=10 and X=110, both 100 wide, an
                        // item with Left=95 and width 30 touches both but goes to the first:
                        // newPos=11 and the offset is 11-95=-84.
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                // The region is taken before the drag so the area the item leaves
                                // is repainted too.
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                newPos = subRect.X + 1;
                                itemPos = bound.Left;
                                // EndDrag receives the horizontal difference that would put the
                                // item's left edge one unit inside the sub-page's left edge; the
                                // vertical offset is zero.
                                gBase.EndDrag(newPos - itemPos, 0);
                                // Pumps pending window messages before the next item is handled.
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // The inner loop ran to the end without a break, so the item touches no
                        // sub-page. It is aligned to the first sub-page instead.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.X + 1;
                            itemPos = bound.Left;
                            gBase.EndDrag(newPos - itemPos, 0);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    // The single-page target is one unit right of margin plus offset. For example,
                    // _ptMargin.X=20 and _ptOffset.X=5 give 26, so an item with Left=80 gets
                    // EndDrag(-54, 0).
                    int newPos = this._ptMargin.X + this._ptOffset.X + 1;
                    int itemPos = 0;
                    GBase gBase = null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.GetBound().Left;
                        gBase.EndDrag(newPos - itemPos, 0);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                // Only the collected region is invalidated. The preview of the current page is
                // rebuilt, and the page length is recomputed after the move; its result is not
                // used here.
                pnlView.Invalidate(updateRgn);
                RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        /// <summary>
        /// Centres the selected items horizontally on their sub-page or on the whole page, using
        /// each item's Center.X instead of an edge.
        /// </summary>
        private void tsbLayoutHCenter_Click(object sender, System.EventArgs e)
        {
            lock (this)
            {
                if (this._selectedItems.Count <= 0)
                {
                    return;
                }
                // With an auto-length page in the direction that PageDirection true selects, the
                // right margin is first made equal to the left one and the items are left-aligned
                // through tsbLayoutHLeft_Click. The centring below then starts from those new
                // positions.
                if (_pgSetup.AutoLength
                    && _pgSetup.PageDirection)
                {
                    _pgSetup.PageMargin.fRight = _pgSetup.PageMargin.fLeft;
                    this.tsbLayoutHLeft_Click(null, null);
                }
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }
                Region updateRgn = new Region(Rectangle.Empty);

                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    // Integer division drops any odd half: a sub-page 101 wide gives a half-width
                    // of 50.
                    int newPos = this._ptMargin.X + this._ptOffset.X + spSize.Width / 2;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                // The target is the sub-page's horizontal middle. For example,
                                // X=110 and Width=100 give 160, so an item whose Center.X is 150
                                // gets EndDrag(10, 0).
                                newPos = subRect.X + subRect.Width / 2;
                                itemPos = gBase.Center.X;
                                gBase.EndDrag(newPos - itemPos, 0);
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // An item outside every sub-page is centred on the first sub-page.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.X + subRect.Width / 2;
                            itemPos = gBase.Center.X;
                            gBase.EndDrag(newPos - itemPos, 0);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    // Without sub-pages the real page size is used. The centre is margin plus
                    // offset plus half its width, so a 200-wide page with margin 20 and offset 5
                    // gives 125.
                    Size spSize = _pgSetup.GetRealPageSeizeInPoint();
                    int newPos = this._ptMargin.X + this._ptOffset.X + spSize.Width / 2;
                    int itemPos = 0;
                    GBase gBase = null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.Center.X;
                        gBase.EndDrag(newPos - itemPos, 0);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                // This handler repaints and refreshes the preview without calling UpdataPageLen
                // itself; in the auto-length case above, the left-align call already made that
                // call.
                this.pnlView.Invalidate(updateRgn);
                this.RefreshPreview(_nCurrentPage);
            }
        }

        /// <summary>
        /// Right-aligns the selected items, matching each item's bound.Right against a right edge.
        /// </summary>
        private void tsbLayoutHRight_Click(object sender, System.EventArgs e)
        {
            lock (this)
            {
                if (this._selectedItems.Count <= 0)
                {
                    return;
                }
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }
                Region updateRgn = new Region(Rectangle.Empty);

                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    // This page-wide value is replaced for every item inside the sub-page loop
                    // below.
                    int newPos = this._ptMargin.X + this._ptOffset.X + spSize.Width;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                // Rectangle.Right is X+Width, one past the last column, so Right-1
                                // is the last column inside. For example, X=10 and Width=100 give
                                // 109, and an item whose Right is 60 gets EndDrag(49, 0).
                                newPos = subRect.Right - 1;
                                itemPos = bound.Right;
                                gBase.EndDrag(newPos - itemPos, 0);
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // Items that touch no sub-page are right-aligned to the first sub-page.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.Right - 1;
                            itemPos = bound.Right;
                            gBase.EndDrag(newPos - itemPos, 0);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    Size spSize = _pgSetup.GetRealPageSeizeInPoint();
                    // The single-page target is margin plus offset plus the full page width, with
                    // no one-unit inset, unlike the sub-page branch.
                    int newPos = this._ptMargin.X + this._ptOffset.X + spSize.Width;
                    int itemPos = 0;
                    GBase gBase = null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.GetBound().Right;
                        gBase.EndDrag(newPos - itemPos, 0);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                // Repaints the changed area, refreshes the preview and recomputes the page length,
                // as the left-align handler does.
                pnlView.Invalidate(updateRgn);
                RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        /// <summary>
        /// Top-aligns the selected items by passing only a vertical offset to EndDrag, so
        /// horizontal positions stay as they are.
        /// </summary>
        private void tsbLayoutVTop_Click(object sender, System.EventArgs e)
        {
            lock (this)
            {
                if (this._selectedItems.Count <= 0)
                {
                    return;
                }
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }

                Region updateRgn = new Region(Rectangle.Empty);
                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    int newPos = 0;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                // The target is one unit below the sub-page's top. For example,
                                // Top=40 gives 41, so an item with bound.Top=70 gets EndDrag(0,
                                // -29).
                                newPos = subRect.Top + 1;
                                itemPos = bound.Top;
                                gBase.EndDrag(0, newPos - itemPos);
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // An item outside every sub-page goes to the top of the first sub-page.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.Top + 1;
                            itemPos = bound.Top;
                            gBase.EndDrag(0, newPos - itemPos);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    // Without sub-pages the target is one unit below the vertical margin plus
                    // offset, the vertical counterpart of the left-align target.
                    int newPos = this._ptMargin.Y + this._ptOffset.Y + 1;
                    int itemPos = 0;
                    GBase gBase =null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.GetBound().Top;
                        gBase.EndDrag(0, newPos - itemPos);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                pnlView.Invalidate(updateRgn);
                RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }

        /// <summary>
        /// Centres the selected items vertically using Center.Y, on their sub-page or on the whole
        /// page.
        /// </summary>
        private void tsbLayoutVCenter_Click(object sender, System.EventArgs e)
        {
            lock (this)
            {
                if (this._selectedItems.Count <= 0)
                {
                    return;
                }
                // This is the vertical counterpart of the horizontal centre pre-step. When the
                // page is auto-length and PageDirection is false, the bottom margin is set to the
                // top one and the items are top-aligned first.
                if (_pgSetup.AutoLength
                    && !_pgSetup.PageDirection)
                {
                    _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop;
                    this.tsbLayoutVTop_Click(null, null);
                }
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }
                Region updateRgn = new Region(Rectangle.Empty);

                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    int newPos = 0;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                // The target is the sub-page's vertical middle with integer
                                // halving. For example, Y=0 and Height=150 give 75, and an item
                                // with Center.Y 100 gets EndDrag(0, -25).
                                newPos = subRect.Y + subRect.Height / 2;
                                itemPos = gBase.Center.Y;
                                gBase.EndDrag(0, newPos - itemPos);
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // Items that touch no sub-page are centred on the first sub-page.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.Y + subRect.Height / 2;
                            itemPos = gBase.Center.Y;
                            gBase.EndDrag(0, newPos - itemPos);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    // The whole-page target is margin plus offset plus half the real page height.
                    Size spSize = _pgSetup.GetRealPageSeizeInPoint();
                    int newPos = this._ptMargin.Y + this._ptOffset.Y + spSize.Height / 2;
                    int itemPos = 0;
                    GBase gBase = null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.Center.Y;
                        gBase.EndDrag(0, newPos - itemPos);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                // The region is repainted and the preview refreshed only when UpdataPageLen
                // returns false. When it returns true, this handler does neither.
                if (!UpdataPageLen())
                {
                    pnlView.Invalidate(updateRgn);
                    RefreshPreview(_nCurrentPage);
                }
            }
        }

        /// <summary>
        /// Bottom-aligns the selected items by matching bound.Bottom against a bottom edge.
        /// </summary>
        private void tsbLayoutVBottom_Click(object sender, System.EventArgs e)
        {
            lock (this)
            {
                if (this._selectedItems.Count <= 0)
                {
                    return;
                }
                if (this._curGText != null)
                {
                    EnableTools(true);
                    this._curGText.EndEdit();
                    if (this._curGText.Length == 0)
                    {
                        this._gItems.Remove(this._curGText);
                        this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                    }
                    this._curGText = null;
                    tsbTextVertical.Checked = false;
                    this.mniEditPaste.Enabled = this.CanPaste();
                    this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
                }
                Region updateRgn = new Region(Rectangle.Empty);

                if (_pgSetup.SubPageCount > 1 && !_pgSetup.UniteSubPages)
                {
                    List<Rectangle> lstSubPageBound = new List<Rectangle>();
                    Size spSize = _pgSetup.GetSubPageValidSize().ToSize();
                    for (int nPage = 0; nPage < _pgSetup.SubPageCount; ++nPage)
                    {
                        Rectangle rect = new Rectangle(Point.Round(_pgSetup.GetSubPageLocation(nPage)), spSize);
                        rect.Offset(_ptMargin);
                        lstSubPageBound.Add(rect);
                    }
                    GBase gBase = null;
                    int newPos = 0;
                    int itemPos = 0;
                    int iSubPage = 0;
                    Rectangle subRect = new Rectangle();
                    Rectangle bound = new Rectangle();
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        bound = gBase.GetBound();
                        for (iSubPage = 0; iSubPage < lstSubPageBound.Count; ++iSubPage)
                        {
                            subRect = lstSubPageBound[iSubPage];
                            if (subRect.IntersectsWith(bound))
                            {
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                // Rectangle.Bottom is Y+Height, one past the last row, so Bottom-1
                                // is the last row inside. For example, Y=0 and Height=150 give
                                // 149, and an item with bound.Bottom 120 gets EndDrag(0, 29).
                                newPos = subRect.Bottom - 1;
                                itemPos = bound.Bottom;
                                gBase.EndDrag(0, newPos - itemPos);
                                Application.DoEvents();
                                updateRgn.Union(RegionToClient(gBase.GetRgn()));
                                break;
                            }
                        }
                        // Items that touch no sub-page go to the bottom of the first sub-page.
                        if (iSubPage == lstSubPageBound.Count)
                        {
                            subRect = lstSubPageBound[0];
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                            newPos = subRect.Bottom - 1;
                            itemPos = bound.Bottom;
                            gBase.EndDrag(0, newPos - itemPos);
                            updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        }
                    }
                }
                else
                {
                    Size spSize = _pgSetup.GetRealPageSeizeInPoint();
                    // The whole-page target is margin plus offset plus the page height minus one.
                    // Unlike the right-align whole-page target, it is inset by one unit.
                    int newPos = this._ptMargin.Y + this._ptOffset.Y + spSize.Height - 1;
                    int itemPos = 0;
                    GBase gBase = null;
                    for (int i = 0; i < this._selectedItems.Count; i++)
                    {
                        gBase = (GBase)this._selectedItems[i];
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                        itemPos = gBase.GetBound().Bottom;
                        gBase.EndDrag(0, newPos - itemPos);
                        updateRgn.Union(RegionToClient(gBase.GetRgn()));
                    }
                }
                // Repaints, refreshes the preview and recomputes the page length.
                pnlView.Invalidate(updateRgn);
                RefreshPreview(_nCurrentPage);
                UpdataPageLen();
            }
        }
        /// <summary>
        /// Moves the selected items to the end of _gItems without taking the form lock.
        /// </summary>
        private void tsbLayoutSend2Top_Click(object sender, System.EventArgs e)
        {
            // Returns when the list is empty, or when the selection count equals the list count,
            // which is taken as everything being selected.
            if (this._gItems.Count < 1 || this._gItems.Count == this._selectedItems.Count)
            {
                return;
            }

            if (this._curGText != null)
            {
                EnableTools(true);
                this._curGText.EndEdit();
                if (this._curGText.Length == 0)
                {
                    this._gItems.Remove(this._curGText);
                    this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                }
                this._curGText = null;
                tsbTextVertical.Checked = false;
                this.mniEditPaste.Enabled = this.CanPaste();
                this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
            }

            int i = 0;
            GBase gBase = null;
            int pos = 0;
            Region rgnUpdate = new Region(Rectangle.Empty);
            // Walks the selection backwards, removing each item and appending it. For example,
            // selection [A,B] with list [A,X,B,Y] becomes [A,X,Y,B] and then [X,Y,B,A].
            for (i = this._selectedItems.Count - 1; i >= 0; i--)
            {
                gBase = (GBase)this._selectedItems[i];
                pos = this._gItems.IndexOf(gBase);
                // Positions do not change, so only the current region is collected. It stays in
                // item coordinates and is converted to client coordinates once, at the
                // invalidation below.
                rgnUpdate.Union(gBase.GetRgn());
                // A selected item no longer found in _gItems is skipped, though its region was
                // still added.
                if (pos != -1)
                {
                    this._gItems.RemoveAt(pos);
                    this._gItems.Add(gBase);
                }
            }

            pnlView.Invalidate(RegionToClient(rgnUpdate));
            RefreshPreview(_nCurrentPage);


        }

        /// <summary>
        /// Moves the selected items to the start of _gItems, mirroring the send-to-top handler.
        /// </summary>
        private void tsbLayoutSend2Bottom_Click(object sender, System.EventArgs e)
        {
            if (this._gItems.Count < 1 || this._gItems.Count == this._selectedItems.Count)
            {
                return;
            }

            if (this._curGText != null)
            {
                EnableTools(true);
                this._curGText.EndEdit();
                if (this._curGText.Length == 0)
                {
                    this._gItems.Remove(this._curGText);
                    this.SetSelectedItems(null, System.Windows.Forms.Keys.None);
                }
                this._curGText = null;
                tsbTextVertical.Checked = false;
                this.mniEditPaste.Enabled = this.CanPaste();
                this.tsbComPaste.Enabled = this.mniEditPaste.Enabled;
            }

            int i = 0;
            GBase gBase = null;
            int pos = 0;
            Region rgnUpdate = new Region(Rectangle.Empty);
            // Walks the selection forwards, inserting each item at index 0. For example, selection
            // [A,B] with list [A,X,B,Y] becomes [A,X,B,Y] after A and then [B,A,X,Y] after B.
            for (i = 0; i < this._selectedItems.Count; i++)
            {
                gBase = (GBase)this._selectedItems[i];
                pos = this._gItems.IndexOf(gBase);
                rgnUpdate.Union(gBase.GetRgn());
                if (pos != -1)
                {
                    this._gItems.RemoveAt(pos);
                    this._gItems.Insert(0, gBase);
                }
            }

            // Repaints the union of the moved items' regions, converted to client coordinates, and
            // refreshes the preview.
            pnlView.Invalidate(RegionToClient(rgnUpdate));
            RefreshPreview(_nCurrentPage);
        }

        #region 右击菜单项单击事件
        /// <summary>
        /// The popup cut, copy and paste items call the matching Edit menu handlers with null
        /// sender and arguments, so both menus share one implementation.
        /// </summary>
        private void popTextCut_Click(object sender, System.EventArgs e)
        {
            this.mniEditCut_Click(null, null);
        }

        private void popTextCopy_Click(object sender, System.EventArgs e)
        {
            this.mniEditCopy_Click(null, null);
        }

        private void popTextPaste_Click(object sender, System.EventArgs e)
        {
            this.mniEditPaste_Click(null, null);
        }

        /// <summary>
        /// Opens the spacing dialog for the row spacing of the text item being edited. The caption
        /// is set only for Chinese and English; other languages keep the dialog's own caption.
        /// </summary>
        private void popTextRowSpacing_Click(object sender, System.EventArgs e)
        {
            frmSpacing cmnDlg = new frmSpacing();
            if (Language == LanguageDef.LAN_CHS)
                cmnDlg.Caption = "行距";
            else if (Language == LanguageDef.LAN_ENG)
                cmnDlg.Caption = "Row Space";

            // The dialog starts from the current row spacing of _curGText, so this handler expects
            // a text item to be in edit.
            cmnDlg.Spacing = this._curGText.GetRowSpacing();
            if (cmnDlg.ShowDialog(this) == DialogResult.OK)
            {
                Application.DoEvents();
                if (cmnDlg.Spacing.Valid)
                {
                    // A Scale of exactly -1 selects an absolute value, so Value 12 gives
                    // SetRowSpacing(true, 12). Any other scale is used as a ratio, so Scale 1.5
                    // gives SetRowSpacing(false, 1.5).
                    if (cmnDlg.Spacing.Scale == -1f)
                    {
                        this._curGText.SetRowSpacing(true, cmnDlg.Spacing.Value);
                    }
                    else
                    {
                        this._curGText.SetRowSpacing(false, cmnDlg.Spacing.Scale);
                    }
                }
            }
            // Focus returns to the edited text whether the dialog was confirmed or cancelled.
            if (this._curGText != null)
            {
                this._curGText.ReFocus();
            }
        }

        /// <summary>
        /// Opens the spacing dialog for character spacing. Besides the caption, it passes the
        /// current language to the dialog as an integer.
        /// </summary>
        private void popTextJustification_Click(object sender, System.EventArgs e)
        {
            frmSpacing cmnDlg = new frmSpacing();
            cmnDlg.Language = (int)Language;
            if (Language == LanguageDef.LAN_CHS)
                cmnDlg.Caption = "字符间距";
            else if (Language == LanguageDef.LAN_ENG)
                cmnDlg.Caption = "Character Space";

            cmnDlg.Spacing = this._curGText.GetTextJustification();
            if (cmnDlg.ShowDialog(this) == DialogResult.OK)
            {
                Application.DoEvents();
                if (cmnDlg.Spacing.Valid)
                {
                    try
                    {
                        // The text gets the form's language first. The new justification is then
                        // applied between a virtual select and release of its text.
                        _curGText.Language = Language;
                        this._curGText.VirtualSelectedText();
                        this._curGText.TextJustification = cmnDlg.Spacing.Value;
                        this._curGText.VirtualReleaseSelectedText();
                    }
                    catch (Exception err)
                    {
                        // On failure the error message is shown with a title in Chinese or
                        // English. The font toolbar is resynced from the text's current font, and
                        // the handler returns without refocusing the text.
                        if (Language == LanguageDef.LAN_CHS)
                            MessageBox.Show(this, err.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else if (Language == LanguageDef.LAN_ENG)
                            MessageBox.Show(this, err.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.GText_FontCallBack(_curGText.CurrentFont);
                        return;
                    }
                }
            }
            if (this._curGText != null)
            {
                this._curGText.ReFocus();
            }
        }

        /// <summary>
        /// Recomputes the current page's length from the widths of its text items, stores a copy of
        /// the page setup in the page and re-places each centred or left-aligned text item. Nothing
        /// is recomputed while _bInitializing is set.
        /// </summary>
        private void setcurrentautoForPopTextDelete()
        {

            if (!_bInitializing)
            {
                // Each text item overwrites PageSize.Length, so with several text items the last
                // one in GraphicsItems decides it.
                foreach (GBase gBase in ((MyGraphics.GPageItem)this._pageItems[_nCurrentPage]).GraphicsItems)
                {
                    if (gBase.ObjectID == MyGraphics.ObjectIDs.giTEXT)
                    {
                        int wi = ((MyGraphics.GText)gBase).Width;
                        // A positive width adds a quarter of the width beyond autoreallen to
                        // autolen, plus 0.5. For example, autolen=30, autoreallen=100 and width
                        // 140 give 30+10+0.5=40.5, while width 60 gives 30-10+0.5=20.5.
                        if (wi > 0)
                            this._pgSetup.PageSize.Length = this.autolen + ((float)wi - autoreallen) / 4 + 0.5f;
                        else
                            this._pgSetup.PageSize.Length = 6f;  //一个单词宽度超过规定长度
                        // When selectauto for this page is 0, the length is kept at 20 or more: a
                        // computed 12.5 becomes 20.
                        if (MyGraphics.RowItem.selectauto[_nCurrentPage] == 0)
                        {
                            if (this._pgSetup.PageSize.Length < 20)
                            {
                                this._pgSetup.PageSize.Length = 20;
                            }
                        }
                    }
                }
                // The page gets its own clone of _pgSetup, so later changes to the form's setup do
                // not alter this page's stored setup.
                MyGraphics.GPageItem temppage = (MyGraphics.GPageItem)this._pageItems[_nCurrentPage];
                temppage.PageSetup = (PageSetupInfo)this._pgSetup.Clone();
                foreach (GBase gBase in ((MyGraphics.GPageItem)this._pageItems[_nCurrentPage]).GraphicsItems)
                {
                    if (gBase.ObjectID == MyGraphics.ObjectIDs.giTEXT)
                    {
                        MyGraphics.GText _gtextpop = (MyGraphics.GText)gBase;
                        // Each text item is given the page's margin, offset and valid size before
                        // being moved, so the moves below use the new page geometry.
                        _gtextpop.PageMargin = (SizeF)temppage.PageMargin;
                        _gtextpop.PageOffset = temppage.PageRect.Location;
                        _gtextpop.PageValidSize = temppage.PageValidSize;
                        // Centred text is shifted by Offset.X + AppendWidth + half of (page width
                        // minus text width) - Position.X. For example, 10+0+(200-100)/2-40 gives
                        // EndDrag(20, 0).
                        if (_gtextpop.textalign == MyGraphics.TextAlign.ytCENTERALIGN)
                        {
                            if (_gtextpop.isDline)
                            {
                                // For a double-line text each line gets its own offset, and
                                // Position.X cancels out of the expression. For example, Offset.X
                                // 10, page width 200, line width 80 and line Location.X 45 give
                                // 10+60+0.5-45=25.5, which the cast truncates to 25.
                                _gtextpop.doublelineOffsetWidth[0] = (int)(temppage.Offset.X + temppage.AppendWidth +
                                    (temppage.PageSize.Width - _gtextpop.paragraphitem[0].Width) / 2 + 0.5f - _gtextpop.Position.X -
                                    (_gtextpop.paragraphitem[0].Location.X - _gtextpop.Position.X));
                                _gtextpop.doublelineOffsetWidth[1] = (int)(temppage.Offset.X + temppage.AppendWidth +
                                    (temppage.PageSize.Width - _gtextpop.paragraphitem[1].Width) / 2 + 0.5f - _gtextpop.Position.X -
                                    (_gtextpop.paragraphitem[1].Location.X - _gtextpop.Position.X));
                            }
                            _gtextpop.EndDrag((int)(temppage.Offset.X + temppage.AppendWidth + (temppage.PageSize.Width - _gtextpop.Width) / 2 - _gtextpop.Position.X), 0);
                        }
                        else if (_gtextpop.textalign == MyGraphics.TextAlign.ytLEFTTALIGN)
                        {
                            if (_gtextpop.isDline)
                            {
                                _gtextpop.doublelineOffsetWidth[0] = 0;
                                _gtextpop.doublelineOffsetWidth[1] = 0;
                            }
                            _gtextpop.EndDrag(0, 0);
                        }
                    }
                }
                // The whole view is invalidated because the page length and every text position
                // may have changed.
                pnlView.Invalidate();
            }
            // Focus goes back to the view and then to any text in edit, even while initializing.
            SetFocus2View();
            if (this._curGText != null)
            {
                this._curGText.ReFocus();
            }
        }

        /// <summary>
        /// Import counterpart of the delete helper for page i. It runs only when selectauto for
        /// that page is 1, and it writes the form's _pgSetup before cloning it into page i.
        /// </summary>
        private void setcurrentautoForImportExcel(int i)
        {
            if (MyGraphics.RowItem.selectauto[i] == 1)
            {
                if (!_bInitializing)
                {
                    foreach (GBase gBase in ((MyGraphics.GPageItem)this._pageItems[i]).GraphicsItems)
                    {
                        if (gBase.ObjectID == MyGraphics.ObjectIDs.giTEXT)
                        {
                            // Text no wider than autoreallen leaves the length at exactly autolen,
                            // with no minimum clamp. For example, with autolen=30 and
                            // autoreallen=100, width 100 gives 30 and width 180 gives
                            // 30+20+0.5=50.5.
                            int wi = ((MyGraphics.GText)gBase).Width;
                            if (wi > this.autoreallen)
                                this._pgSetup.PageSize.Length = this.autolen + ((float)wi - this.autoreallen) / 4 + 0.5f;
                            else
                                this._pgSetup.PageSize.Length = this.autolen;
                        }
                    }
                    // Page i, not the current page, receives the clone of the updated setup.
                    MyGraphics.GPageItem temppage = (MyGraphics.GPageItem)this._pageItems[i];
                    temppage.PageSetup = (PageSetupInfo)this._pgSetup.Clone();
                    foreach (GBase gBase in ((MyGraphics.GPageItem)this._pageItems[i]).GraphicsItems)
                    {
                        if (gBase.ObjectID == MyGraphics.ObjectIDs.giTEXT)
                        {
                            MyGraphics.GText _gtextpop = (MyGraphics.GText)gBase;

                            _gtextpop.PageMargin = (SizeF)temppage.PageMargin;
                            _gtextpop.PageOffset = temppage.PageRect.Location;
                            _gtextpop.PageValidSize = temppage.PageValidSize;
                            // The centred and double-line placement is computed as in the delete
                            // helper, using page i's offset, append width and page width.
                            if (_gtextpop.textalign == MyGraphics.TextAlign.ytCENTERALIGN)
                            {
                                if (_gtextpop.isDline)
                                {
                                    _gtextpop.doublelineOffsetWidth[0] = (int)(temppage.Offset.X + temppage.AppendWidth +
                                        (temppage.PageSize.Width - _gtextpop.paragraphitem[0].Width) / 2 + 0.5f - _gtextpop.Position.X -
                                        (_gtextpop.paragraphitem[0].Location.X - _gtextpop.Position.X));
                                    _gtextpop.doublelineOffsetWidth[1] = (int)(temppage.Offset.X + temppage.AppendWidth +
                                        (temppage.PageSize.Width - _gtextpop.paragraphitem[1].Width) / 2 + 0.5f - _gtextpop.Position.X -
                                        (_gtextpop.paragraphitem[1].Location.X - _gtextpop.Position.X));
                                }
                                _gtextpop.EndDrag((int)(temppage.Offset.X + temppage.AppendWidth + (temppage.PageSize.Width - _gtextpop.Width) / 2 - _gtextpop.Position.X), 0);
                            }
                            else if (_gtextpop.textalign == MyGraphics.TextAlign.ytLEFTTALIGN)
                            {
                                if (_gtextpop.isDline)
                                {
                                    _gtextpop.doublelineOffsetWidth[0] = 0;
                                    _gtextpop.doublelineOffsetWidth[1] = 0;
                                }
                                _gtextpop.EndDrag(0, 0);
                            }
                        }
                    }
                    // Repaints the whole view even when page i is not the page on screen.
                    pnlView.Invalidate();
                }
                // Focus is restored to the view and any edited text only for pages with selectauto
                // set to 1, whether or not the form is initializing.
                SetFocus2View();
                if (this._curGText != null)
                {
                    this._curGText.ReFocus();
                }
            }
        }
        #endregion
    // end Class
    }
// end NameSpace
}
