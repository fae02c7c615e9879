/*
 * Previews a list of pages one at a time and lets the user change their tape length before
 * printing. CopyData feeds Load: it stores the caller's list and keeps a clone of the first page's
 * setup as _pgSetup, which seeds the length box. ShowPage draws the current page with
 * frmPrintCtrl.RenderPage, so the preview uses the same dot rendering as printing. A length change
 * builds a new setup and passes it to PageSetupCallBack. It then writes a clone of that setup into
 * every page of the shared list, so the caller's pages change too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using PrintSetup;
using PrintingControlInfo;

namespace SP_Editor
{
    /// <summary>
    /// 打印预览. Shows the pages handed to CopyData one at a time as the printer gets them (the
    /// dots frmPrintCtrl sends, at the default resolution of 8 dots per mm). A new tape length
    /// goes to the main window through PageSetupCallBack and to the pages shown. OK (Print)
    /// closes with DialogResult.OK; the main window then prints the pages.
    /// </summary>
    public partial class frmPreview : Form
    {
        private frmMain _frmMain = null;
        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private PageSetupCallBackHandler _pgSetupCallBack = null;
        /// <summary>
        /// After CopyData this is the caller's own list. It stays empty until then, which leaves
        /// Print disabled.
        /// </summary>
        private ArrayList _pageItems = new ArrayList();
        /// <summary>
        /// Null when CopyData got no pages. In that case the length box is disabled and length
        /// changes are ignored.
        /// </summary>
        private PageSetupInfo _pgSetup = null;
        /// <summary>
        /// A default print setup, which supplies the scale and offsets for the preview rendering.
        /// </summary>
        private PTDatas _ptSetup = new PTDatas();
        private int _nCurrentPage = 0;
        /// <summary>
        /// Stays true until Load has set the length box, so setting its value there does not run
        /// the update in nudLength_ValueChanged.
        /// </summary>
        private bool _bInitializing = true;

        public frmPreview(frmMain frm)
        {
            _frmMain = frm;
            InitializeComponent();
        }

        public LanguageDef Language
        {
            set { _ldLanguage = value; }
        }

        public PageSetupCallBackHandler PageSetupCallBack
        {
            get { return _pgSetupCallBack; }
            set { _pgSetupCallBack = value; }
        }

        /// <summary>
        /// The pages (GPageItem) to show, in print order; the list itself is kept, not copied.
        /// </summary>
        public void CopyData(ArrayList pageItems)
        {
            _pageItems = pageItems;
            _nCurrentPage = 0;
            if (_pageItems.Count > 0)
            {
                _pgSetup = ((GPageItem)_pageItems[0]).PageSetup.Clone();
            }
        }

        private void frmPreview_Load(object sender, EventArgs e)
        {
            SetLan();
            if (_pgSetup != null)
            {
                // Clamps the length into the box's range, because a Value outside Minimum to
                // Maximum would throw. For example, with a range of 10 to 100, a length of 250 is
                // shown as 100.
                nudLength.Value = Math.Max(nudLength.Minimum, Math.Min(nudLength.Maximum, (decimal)_pgSetup.PageSize.Length));
            }
            nudLength.Enabled = _pgSetup != null;
            btnPrint.Enabled = _pageItems.Count > 0;
            _bInitializing = false;
            ShowPage();
        }

        private void SetLan()
        {
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "打印预览";
                btnPrev.Text = "上一页";
                btnNext.Text = "下一页";
                lblLength.Text = "长度(mm)：";
                btnPrint.Text = "打印";
                btnCancel.Text = "关闭";
            }
            else
            {
                this.Text = "Print Preview";
                btnPrev.Text = "Previous";
                btnNext.Text = "Next";
                lblLength.Text = "Length(mm):";
                btnPrint.Text = "Print";
                btnCancel.Text = "Close";
            }
        }

        private void ShowPage()
        {
            btnPrev.Enabled = _nCurrentPage > 0;
            btnNext.Enabled = _nCurrentPage < _pageItems.Count - 1;
            // Shows "0 / 0" for an empty list and a 1-based page number otherwise.
            lblPage.Text = (_pageItems.Count == 0 ? 0 : _nCurrentPage + 1) + " / " + _pageItems.Count;
            // The old image is taken out of the box before it is disposed, so the box never holds
            // a disposed image.
            Image imgOld = picPage.Image;
            picPage.Image = null;
            if (imgOld != null)
            {
                imgOld.Dispose();
            }
            if (_pageItems.Count == 0)
            {
                return;
            }
            // RenderPage draws at Page_Scale dots per point, so the copied page's items are set to
            // zoom 1.0 first.
            GPageItem page = ((GPageItem)_pageItems[_nCurrentPage]).Copy();
            foreach (GBase gs in page.GraphicsItems)
            {
                gs.Zoom(1.0f);
            }
            picPage.Image = frmPrintCtrl.RenderPage(page, _ptSetup, new PrintInfo(page.PageSetup, _ptSetup));
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            if (_nCurrentPage > 0)
            {
                _nCurrentPage--;
                ShowPage();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (_nCurrentPage < _pageItems.Count - 1)
            {
                _nCurrentPage++;
                ShowPage();
            }
        }

        /// <summary>
        /// The new length is handed to the main window first, then set on every page shown.
        /// </summary>
        private void nudLength_ValueChanged(object sender, EventArgs e)
        {
            if (_bInitializing || _pgSetup == null)
            {
                return;
            }
            PageSetupInfo pgSetup = _pgSetup.Clone();
            // The length is changed on a clone, so _pgSetup keeps its old value until the callback
            // has run.
            pgSetup.PageSize.Length = (float)nudLength.Value;
            // pgPaths, the direction and the margin are passed by ref to the callback, but
            // whatever it returns in them is not used here.
            List<GraphicsPath> pgPaths = null;
            bool bPrintDirection = pgSetup.PageDirection;
            PointF pfPaintMargin = PointF.Empty;
            if (_pgSetupCallBack != null)
            {
                _pgSetupCallBack(pgSetup, ref pgPaths, ref bPrintDirection, ref pfPaintMargin);
            }
            _pgSetup = pgSetup;
            foreach (GPageItem page in _pageItems)
            {
                // Each page gets its own clone, so the pages never share one setup object.
                page.PageSetup = _pgSetup.Clone();
            }
            ShowPage();
        }
    }
}
