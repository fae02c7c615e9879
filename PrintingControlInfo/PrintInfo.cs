/*
 * Converts a page setup (millimetre sizes and margins) and a print setup (DPI and page list) into
 * the dot-based page layout and transfer sizes a print run needs. The constructor runs three steps
 * in a fixed order. First it writes the page geometry and the per-material offsets into the shared
 * PageInfo. Then it derives frame and buffer counts from PageInfo.BufferSize, and finally it sets
 * fixed margin and spacing values. Results are exposed through read-only properties, and
 * PagesCount is the only one a caller can set afterwards.
 */
using PageSetup;
using PrintSetup;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using PrintingControlInfo;


#region PrintingInfo
namespace PrintingControlInfo
{
    ///<summary>
    ///打印页面信息
    ///</summary>
    public class PrintInfo
    {
        //每次传输最大帧数
        public const int MAX_FRAME_CNT = 1180;

        //每帧大小
        public const int FRAME_SIZE = 512;
        //列大小
        public const int  COLUMN_SIZE = 12;
        //每帧数据大小
        public const int FRAME_DATA_SIZE = FRAME_SIZE-4;

        /// <summary>
        /// Filled in by CalculatePageInfo with the page size in dots, column count, buffer size,
        /// points per line and the material-specific WidthType and Offset.
        /// </summary>
        private PageInfo   _pgInfo    = new PageInfo();
        /// <summary>
        /// Number of FRAME_DATA_SIZE (508-byte) frames needed to carry PageInfo.BufferSize, rounded
        /// up.
        /// </summary>
        private int        _nFrameCnt = 0;                  
        private int        _leftdis=COLUMN_SIZE;                        //左边距
        private int        _rightdis=COLUMN_SIZE;                       //右边距
        private int        _topdis=0;                      //上边距
        private int        _bottomdis=0;                   //下边距
        private ArrayList  _aPageIndexs  = new ArrayList();
        private int        _nPagesCount  = 0;
        /// <summary>
        /// Number of transfers of at most MAX_FRAME_CNT frames each that FrameCount needs, rounded
        /// up.
        /// </summary>
        private int        _nBufNeeded   = 0;
        private ushort    _nMargin      = 0;
        private ushort     _nSpace       = 0; 
        //页面信息       
        public PageInfo PageInfo
        {
            get
            {
                return _pgInfo;
            }
        }
        //帧数
        public int FrameCount
        {
            get
            {
                return _nFrameCnt;
            }
        }
        //左边距
        public int LeftDis
        {
            get
            {
                return _leftdis;
            }
        }
        //右边距
        public int RightDis
        {
            get
            {
                return _rightdis;
            }
        }
        //上边距
        public int TopDis
        {
            get
            {
                return _topdis;
            }
        }
        //下边距
        public int BottomDis
        {
            get
            {
                return _bottomdis;
            }
        }
        //页面列表
        public ArrayList PageIndexs
        {
            get
            {
                return _aPageIndexs;
            }
        }
        //页码数
        public int PagesCount
        {
            get
            {
                return _nPagesCount;
            }
            set
            {
                _nPagesCount = value;
            }
        }
        //需要内存
        public int BufNeeded
        {
            get
            {
                return _nBufNeeded;
            }
        }
        //返回页边距
        public ushort Margin
        {
            get
            {
                return _nMargin;
            }
        }
        //返回间隔距
        public ushort Space
        {
            get
            {
                return _nSpace;
            }
        }
       
        public PrintInfo(PageSetupInfo pgSetup,PTDatas ptSetup)   
        {
            // Order matters: CalculatePrintInfo reads _pgInfo.BufferSize, which only
            // CalculatePageInfo sets.
            CalculatePageInfo(pgSetup, ptSetup);                     //计算页面信息
            CalculatePrintInfo(ptSetup, pgSetup);                    //计算打印信息
            CalculateMarginSpace(pgSetup);                           //计算印首距和间隔距
        }

        //计算页边距和间隔距
        private void CalculateMarginSpace(PageSetupInfo pgSetup)
        {
            // pgSetup is not consulted; the margin is always COLUMN_SIZE (12) and the space always
            // 24.
            _nMargin = COLUMN_SIZE;
            _nSpace  = 24;
        }
        // 计算页面参数
        private void CalculatePageInfo(PageSetupInfo pgSetup,PTDatas ptSetup)
        {
            SizeF tsizeTmp = pgSetup.GetSubPageValidSizeInMM();

            // Millimetres times DPI, rounded to nearest by adding 0.5 before the int cast; e.g. a
            // product of 95.6 gives 96.
            _pgInfo.PageSize.Width = (int)(tsizeTmp.Width * ptSetup.DPI + 0.5f);
            //限宽
            if (_pgInfo.PageSize.Width > 96 && !pgSetup.PageDirection)
            {
                // Only the dimension across the print line is capped at 96 dots: the width when
                // PageDirection is false, the height when it is true.
                _pgInfo.PageSize.Width = 96;
            }

            _pgInfo.PageSize.Height = (int)(tsizeTmp.Height * ptSetup.DPI + 0.5f);
            //限宽
            if (_pgInfo.PageSize.Height > 96 && pgSetup.PageDirection)
            {
                _pgInfo.PageSize.Height = 96;
            }

            // Length between the left and right margins in dots, rounded the same way as the sizes
            // above.
            _pgInfo.ColumnCount = (int)((pgSetup.PageSize.Length - pgSetup.PageMargin.fLeft - pgSetup.PageMargin.fRight) * ptSetup.DPI + 0.5f);

            //左边距离＝（左边距+右边距）/2
            int lrmargin = (int)((pgSetup.PageMargin.fLeft + pgSetup.PageMargin.fRight) * ptSetup.DPI);
            // Unlike the sizes, the margin total is truncated with no +0.5, and the left side gets
            // its integer half.
            _leftdis = lrmargin / 2;
            float tmpdis = lrmargin / 2f - _leftdis;
            _rightdis = lrmargin / 2 + (int)(tmpdis);

            //上边距离＝（上边距+下边距）/2
            int tbmargin = (int)((pgSetup.PageMargin.fTop + pgSetup.PageMargin.fBottom) * ptSetup.DPI);
            _topdis = tbmargin / 2;
            tmpdis = tbmargin / 2f - _topdis;
            _bottomdis = tbmargin / 2 + (int)(tmpdis);


            // PointPerLine takes the same dimension that was capped above, so it never exceeds 96.
            if (pgSetup.PageDirection)
                _pgInfo.PointPerLine = _pgInfo.PageSize.Height;
            else
                _pgInfo.PointPerLine = _pgInfo.PageSize.Width;

            _pgInfo.Offset = new Point(0, 0);
            _pgInfo.PointCount = _pgInfo.PageSize.Width * _pgInfo.PageSize.Height;
            // Twelve bytes per column; e.g. 100 columns give a BufferSize of 1200, which drives
            // the frame count in CalculatePrintInfo.
            _pgInfo.BufferSize = (int)(_pgInfo.ColumnCount * 12);

            // WidthType and Offset.Y are chosen from the material and the nominal PageSize.Width;
            // a width with no case leaves WidthType as PageInfo holds it and Offset.Y at the value
            // already set.
            if (pgSetup.MaterialType == MaterialTypes.Mat6mm)
            {
                switch ((int)pgSetup.PageSize.Width)
                {
                    case 6:
                        _pgInfo.WidthType = 0x1;
                        _pgInfo.Offset.Y = 0x12;//18
                        break;
                    case 9:
                        _pgInfo.WidthType = 0x2;
                        _pgInfo.Offset.Y = -3;//-3
                        break;
                    case 12:
                        _pgInfo.WidthType = 0x3;
                        _pgInfo.Offset.Y = 0;
                        break;
                }
            }
            else if (pgSetup.MaterialType == MaterialTypes.Mat9mm)
            {
                // Set for every width of this material before WidthType is picked; e.g. a Height
                // of 64 gives 32.
                _pgInfo.Offset.Y = 96 - _pgInfo.PageSize.Height;
                switch ((int)pgSetup.PageSize.Width)
                {
                    case 5:
                        _pgInfo.WidthType = 0x4;
                        break;
                    case 7:
                        _pgInfo.WidthType = 0x5;
                        break;
                    case 9:
                        _pgInfo.WidthType = 0x6;
                        break;
                }
            }
            else if (pgSetup.MaterialType == MaterialTypes.Mat24mm)//24mm 
            {
                _pgInfo.WidthType = 0x7;
                _pgInfo.Offset.Y = 0;
            }
            else
            {
                // Width is rounded to the nearest integer here, while the branches above truncate
                // it.
                switch ((int)(pgSetup.PageSize.Width + 0.5f))
                {
                    case 4:
                        // Depends on the capped Height; e.g. Height 40 gives 96 - 10 - 40 = 46.
                        _pgInfo.Offset.Y = 96 - 10 - _pgInfo.PageSize.Height;
                        _pgInfo.WidthType = 0x8;
                        break;
                    case 5:
                        _pgInfo.Offset.Y = 96 + 3 - _pgInfo.PageSize.Height;
                        _pgInfo.WidthType = 0x9;
                        break;
                    case 9:
                        // Offset.Y is still 0 from the reset above, so this sets it to -5.
                        _pgInfo.Offset.Y -= 5;
                        _pgInfo.WidthType = 0xA;
                        break;
                }
            }

        }
        //计算打印参数
        private void CalculatePrintInfo(PTDatas ptSetup, PageSetupInfo pgSetup)
        {
            // Keeps the reference returned by ptSetup.PageIndexs; no copy is made.
            _aPageIndexs = ptSetup.PageIndexs;

            // Ceiling division: 1200 bytes over 508-byte frames is 2 remainder 184, so 3 frames.
            _nFrameCnt = _pgInfo.BufferSize / FRAME_DATA_SIZE;
            if (_pgInfo.BufferSize % FRAME_DATA_SIZE != 0)
                _nFrameCnt++;

            // Integer ceiling: 3 frames need (3 + 1179) / 1180 = 1 transfer, and 1181 frames need
            // 2; a BufferSize of zero gives zero frames and zero transfers.
            _nBufNeeded = (_nFrameCnt + MAX_FRAME_CNT - 1) / MAX_FRAME_CNT;
        }
    };
}
#endregion
