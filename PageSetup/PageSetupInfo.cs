/*
 * Holds the page setup for printing a strip of identical sub-pages: the size of one sub-page, the
 * margins, the sub-page count, the print direction and whether sub-pages are joined. It turns
 * these into millimetre sizes and into point sizes, which are millimetres times 4. Whole-page,
 * effective-area and per-sub-page sizes all start from PageSize, with Width and Length swapped by
 * PageDirection, then multiply by SubPageCount, subtract margins, or both. When UniteSubPages is
 * set, each seam between neighbouring sub-pages removes the inner margins plus UnitedWidth, both
 * in the whole-page size and in the step GetSubPageLocation uses between sub-pages. Clone gives a
 * copy with its own size and margin objects.
 */
using System;
using System.Drawing;
namespace PageSetup
{
    [Serializable]
    public class PageSetupInfo
    {
        /// <summary>
        /// 页边距
        /// </summary>
        private PageMarginDatas _pageMargin = new PageMarginDatas();

        /// <summary>
        /// 打印的方向，即是横打还是竖打
        /// </summary>
        private bool _bPageDirection = false;

        /// <summary>  
        /// 子版数量  
        /// </summary>  
        private int _nSubPageCnt = 1;

        /// <summary>
        /// 页面子版布局
        /// </summary>
        private PagesLayouts _pagesLayout = PagesLayouts.Horizontal;

        /// <summary>
        /// Starts as a nameless 0 × 0 size; the parameterless constructor fills in this same
        /// object.
        /// </summary>
        private PageSizeDatas _pageSize = new PageSizeDatas();
        private MaterialTypes _materialType = MaterialTypes.ContinuumLabel;

        /// <summary>
        /// 是否把所有子版联合起来 只打印或打印一个
        /// </summary>
        private bool _bUniteSubPages = false;

        /// <summary>
        /// 联版后可以打印的宽度 单位mm
        /// </summary>
        private float _fUnitedWidth = 2;

        /// <summary>
        /// 是否自动算折面长度（仅限挤出代码折核）
        /// </summary>
        private bool _bAutoLength = false;

        /// <summary>
        /// Defaults to a single 12 mm by 80 mm sub-page named 一般格式 with 1 mm on every side,
        /// PageDirection false and no joining.
        /// </summary>
        public PageSetupInfo()
        {
            _pageMargin.fBottom = 1;
            _pageMargin.fLeft = 1;
            _pageMargin.fRight = 1;
            _pageMargin.fTop = 1;

            _pageSize.Name = "一般格式";
            _pageSize.Length = 80;
            _pageSize.Width = 12;
        }

        /// <summary>
        /// Keeps the passed size and margin objects themselves, so later changes made through the
        /// caller's references show up here; layout, material, joining settings and AutoLength keep
        /// their field defaults.
        /// </summary>
        public PageSetupInfo(PageSizeDatas psd, PageMarginDatas pmd, int nSubPageCount, bool bDirection)
        {
            _pageMargin = pmd;
            _pageSize = psd;
            _nSubPageCnt = nSubPageCount;
            _bPageDirection = bDirection;
        }

        public PageMarginDatas PageMargin
        {
            set { _pageMargin = value; }
            get { return _pageMargin; }
        }

        /// <summary>
        /// With false the size methods put sub-pages side by side along X with Width across each
        /// one; with true they stack them along Y and swap Width and Length.
        /// </summary>
        public bool PageDirection
        {
            set
            {
                if (_bPageDirection == value)
                    return;

                _bPageDirection = value;
            }
            get { return _bPageDirection; }
        }

        /// <summary>
        /// The n used in the page-size multiplications and in the n-1 seam count.
        /// </summary>
        public int SubPageCount
        {
            set { _nSubPageCnt = value; }
            get { return _nSubPageCnt; }
        }

        public PagesLayouts PagesLayout
        {
            set { _pagesLayout = value; }
            get { return _pagesLayout; }
        }

        public PageSizeDatas PageSize
        {
            set { _pageSize = value; }
            get { return _pageSize; }
        }

        public MaterialTypes MaterialType
        {
            set
            {
                if (_materialType == value)
                    return;

                _materialType = value;
            }
            get { return _materialType; }
        }

        public bool UniteSubPages
        {
            set { _bUniteSubPages = value; }
            get { return _bUniteSubPages; }
        }

        /// <summary>
        /// Extra millimetres removed at each seam when UniteSubPages is on, on top of the two inner
        /// margins.
        /// </summary>
        public float UnitedWidth
        {
            set { _fUnitedWidth = value; }
            get { return _fUnitedWidth; }
        }

        public bool AutoLength
        {
            set { _bAutoLength = value; }
            get { return _bAutoLength; }
        }

        /// <summary>
        /// Builds fresh PageSizeDatas and PageMarginDatas objects and copies their values one by
        /// one, so editing the clone's size or margins leaves this instance untouched; every
        /// default set by the parameterless constructor is overwritten.
        /// </summary>
        public PageSetupInfo Clone()
        {
            PageSetupInfo psi = new PageSetupInfo();
            psi.PageSize = new PageSizeDatas();
            psi.PageSize.Name = this.PageSize.Name;
            psi.PageSize.Length = this.PageSize.Length;
            psi.PageSize.Width = this.PageSize.Width;
            psi.SubPageCount = this.SubPageCount;
            psi.PageMargin = new PageMarginDatas();
            psi.PageMargin.fTop = this.PageMargin.fTop;
            psi.PageMargin.fBottom = this.PageMargin.fBottom;
            psi.PageMargin.fLeft = this.PageMargin.fLeft;
            psi.PageMargin.fRight = this.PageMargin.fRight;
            psi.PageDirection = this.PageDirection;
            psi.SubPageCount = this.SubPageCount;
            psi.PagesLayout = this.PagesLayout;
            psi.MaterialType = this.MaterialType;
            psi.UniteSubPages = this.UniteSubPages;
            psi.UnitedWidth = this.UnitedWidth;
            psi.AutoLength = AutoLength;

            return psi;
        }

        /// <summary>
        /// 获取当前页面大小 单位：mm
        /// </summary>
        public SizeF GetPageSeizeInMM()
        {
            SizeF size = SizeF.Empty;
            // Without joining, the page is n sub-pages laid next to each other: width 12, length
            // 80 and 3 sub-pages give 36 × 80 mm, or 80 × 36 mm when PageDirection is true.
            if (!_bUniteSubPages)
            {
                if (!PageDirection)
                {//横打
                    size = new SizeF(this.PageSize.Width * _nSubPageCnt, this.PageSize.Length);
                }
                else
                {//竖打
                    size = new SizeF(this.PageSize.Length, this.PageSize.Width * _nSubPageCnt);
                }
            }
            else
            {
                // With joining, n sub-pages have n-1 seams, and each seam drops the two inner
                // margins plus UnitedWidth. Defaults with 3 sub-pages: 12×3 = 36, minus 2×(1+1) =
                // 32, minus 2×2 = 28 mm wide, 80 mm long. With one sub-page nothing is subtracted.
                if (!PageDirection)
                {//横打
                    size = new SizeF(this.PageSize.Width * _nSubPageCnt, this.PageSize.Length);
                    size.Width -= (this._pageMargin.fLeft + this._pageMargin.fRight) * (_nSubPageCnt - 1);
                    size.Width -= _fUnitedWidth * (_nSubPageCnt - 1);
                }
                else
                {//竖打
                    size = new SizeF(this.PageSize.Length, this.PageSize.Width * _nSubPageCnt);
                    size.Height -= (this._pageMargin.fTop + this._pageMargin.fBottom) * (_nSubPageCnt - 1);
                    size.Height -= _fUnitedWidth * (_nSubPageCnt - 1);
                }
            }
            return size;
        }

        /// <summary>
        /// 获取当前页面大小 单位：point
        /// </summary>
        public SizeF GetPageSeizeInPoint()
        {
            // Multiplies both sides by 4 and keeps the result as float, without rounding.
            SizeF size = GetPageSeizeInMM();
            return new SizeF(size.Width * 4,
                                size.Height * 4);
        }

        /// <summary>
        /// 获取当前有效页面大小 去除边距 面积 单位：mm
        /// </summary>
        public SizeF GetRealPageSeizeInMM()
        {
            // Margins are removed once, from the outer edges of the whole page, not per sub-page:
            // 36 × 80 mm with 1 mm margins gives 34 × 78 mm.
            SizeF size = GetPageSeizeInMM();
            float fWidth = size.Width - this.PageMargin.fLeft - this.PageMargin.fRight;
            float fHeight = size.Height - this.PageMargin.fTop - this.PageMargin.fBottom;
            return new SizeF(fWidth, fHeight);
        }

        /// <summary>
        /// 获取当前有效页面大小 去除边距 面积 单位：point
        /// </summary>
        public Size GetRealPageSeizeInPoint()
        {
            SizeF size = this.GetRealPageSeizeInMM();
            // Adding 0.5 before the int cast rounds non-negative sizes to the nearest point: 12.3
            // mm gives 49.2 + 0.5, truncated to 49, while 12.4 mm gives 49.6 + 0.5, truncated to
            // 50.
            size.Width = (size.Width * 4) + (float)0.5;
            size.Height = (size.Height * 4) + (float)0.5;
            return new Size((int)size.Width, (int)size.Height);
        }

        /// <summary>
        /// 取得贴膜对应的名字
        /// </summary>
        public string GetMaterialTypeName(MaterialTypes mt)
        {
            // Only the first three materials have names. MarkerBar and its alias Ink_S fall to
            // default and get an empty string. Aliases share the same values, so TP or Mat9mm
            // return the same text as ContinuumLabel or Tube.
            switch (mt)
            {
                case MaterialTypes.ContinuumLabel:
                    return "连续贴纸";

                case MaterialTypes.Tube:
                    return "套管";

                case MaterialTypes.HotTube:
                    return "热缩管";

                default:
                    return string.Empty;

            }
        }
        public string GetMaterialTypeName()
        {
            return GetMaterialTypeName(_materialType);
        }

        /// <summary>
        /// 取得当前打印起始偏移量，单位：mm
        /// </summary>
        public PointF GetOffsetInMM()
        {
            // The start offset is the left and top margin, whatever PageDirection or the joining
            // setting.
            float x = PageMargin.fLeft;
            float y = PageMargin.fTop;
            return new PointF(x, y);
        }

        /// <summary>
        /// 取得当前打印起始偏移量，单位：point
        /// </summary>
        public PointF GetOffsetInPoint()
        {
            float x = PageMargin.fLeft;
            float y = PageMargin.fTop;
            return new PointF(x * 4, y * 4);
        }

        /// <summary>
        /// 取得当前向下打印垂直方向上偏移量，单位：point
        /// </summary>
        public float GetRealTopMarginInPoint()
        {
            // Each of these four getters returns one margin times 4, unrounded.
            return PageMargin.fTop * 4;
        }
        /// <summary>
        /// 取得当前向下打印垂直方向下偏移量，单位：point
        /// </summary>
        public float GetRealBottomMarginInPoint()
        {
            return PageMargin.fBottom * 4;
        }
        /// <summary>
        /// 取得当前向右打印垂直方向左偏移量，单位：point
        /// </summary>
        public float GetRealLeftMarginInPoint()
        {
            return PageMargin.fLeft * 4;
        }
        /// <summary>
        /// 取得当前向右打印垂直方向右偏移量，单位：point
        /// </summary>
        public float GetRealRightMarginInPoint()
        {
            return PageMargin.fRight * 4;
        }


        /// <summary>
        /// 取得指定索引的子版的位置，单位：Point
        /// </summary>
        /// <param name="nIndex"></param>
        public PointF GetSubPageLocation(int nIndex)
        {
            // Index 0, a negative or too-large index, or a page with a single sub-page all fall
            // back to the top-left margin offset.
            PointF pt = GetOffsetInPoint();
            if (SubPageCount != 1 && nIndex > 0 && nIndex < SubPageCount)
            {
                // Without joining, the step between sub-pages is one whole sub-page in points,
                // taken along Width when PageDirection is false.
                SizeF size = GetSubPageSizeInPoint();

                if (!PageDirection)
                {//横打
                    if (this._bUniteSubPages)
                    {
                        // Joined sub-pages overlap by the seam amount, which the +0.5 and int cast
                        // round to whole points. Example: width 12, margins 1, UnitedWidth 2 give
                        // a step of 48 - (int)16.5 = 32, so index 2 starts at x = 4 + 64 = 68.
                        size.Width -= (int)((this._pageMargin.fLeft + this._pageMargin.fRight + this._fUnitedWidth) * 4 + 0.5);
                    }

                    return new PointF(pt.X + size.Width * nIndex,
                                      pt.Y);
                }
                else
                {//竖打
                    if (this._bUniteSubPages)
                    {
                        // Same seam reduction on the vertical axis, built from the top and bottom
                        // margins.
                        size.Height -= (int)((this._pageMargin.fTop + this._pageMargin.fBottom + this._fUnitedWidth) * 4 + 0.5);
                    }

                    return new PointF(pt.X,
                                      pt.Y + size.Height * nIndex);
                }
            }
            return pt;
        }

        /// <summary>
        /// 取当前子版页面的大小，单位：毫米
        /// </summary>
        /// <returns>若横打，返回在宽度 在返回长度；否则相反</returns>
        public SizeF GetSubPageSizeInMM()
        {
            // Swaps Width and Length by PageDirection as GetPageSeizeInMM does, but for one
            // sub-page and with no joining adjustment.
            SizeF szPaper;
            szPaper = new SizeF();
            if (!PageDirection)
            {//横打
                szPaper = new SizeF(this.PageSize.Width,
                                    this.PageSize.Length);
            }
            else
            {//竖打
                szPaper = new SizeF(this.PageSize.Length,
                                    this.PageSize.Width);
            }
            return szPaper;
        }

        /// <summary>
        /// 取当前子版实际有效页面大小，单位：毫米
        /// </summary>
        /// <returns>若横打，返回在宽度 在返回长度；否则相反</returns>
        public SizeF GetSubPageValidSizeInMM()
        {
            // Subtracts all four margins from one sub-page, so each sub-page is treated as having
            // its own margins: 12 × 80 mm with 1 mm margins gives 10 × 78 mm.
            SizeF szPaper = GetSubPageSizeInMM();
            return new SizeF(szPaper.Width - this._pageMargin.fLeft - this._pageMargin.fRight,
                                szPaper.Height - this._pageMargin.fTop - this._pageMargin.fBottom);
        }

        /// <summary>
        /// 取当前子版页面的大小，单位：Point
        /// </summary>
        /// <returns>若横打，返回在宽度x4 在返回长度x4；否则相反</returns>
        public SizeF GetSubPageSizeInPoint()
        {
            SizeF szPaper;
            szPaper = new SizeF();
            if (!PageDirection)
            {//横打
                // Equals GetSubPageSizeInMM times 4, unrounded.
                szPaper = new SizeF(this.PageSize.Width * 4,
                                    this.PageSize.Length * 4);
            }
            else
            {//竖打
                szPaper = new SizeF(this.PageSize.Length * 4,
                                    this.PageSize.Width * 4);
            }
            return szPaper;
        }
        /// <summary>
        /// 取当前子版有效页面大小，Point
        /// </summary>
        public SizeF GetSubPageValidSize()
        {
            // Point version of GetSubPageValidSizeInMM, built from the four margin getters.
            SizeF szPaper = GetSubPageSizeInPoint();
            return new SizeF(szPaper.Width - GetRealLeftMarginInPoint() - GetRealRightMarginInPoint(),
                                szPaper.Height - GetRealTopMarginInPoint() - GetRealBottomMarginInPoint());
        }



    }
}
