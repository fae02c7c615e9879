using System;
using System.Collections;

namespace PrintSetup
{
    /// <summary>
    /// 打印翻转方式. The values are the indexes of the turn list in the print dialogs.
    /// </summary>
    [Serializable]
    public enum PrintTurns
    {
        None,
        Horizontal,
        Vertical,
        HorizontalVertical
    }

    /// <summary>
    /// 打印设置. What the print dialog chose and the printer reported: the pages (0-based
    /// indexes into the page list), copies, serial steps, density, turn, cut and offsets, and
    /// the resolution in dots per millimetre.
    /// </summary>
    [Serializable]
    public class PTDatas
    {
        private bool _bPrintAll = true;
        private int _nCopy = 1;
        private int _nCount = 1;
        private bool _bHasSN = false;
        private bool _bOneByOne = false;
        private int _nDeepness = 4;
        private PrintTurns _turn = PrintTurns.None;
        private ArrayList _aPageIndexs = new ArrayList();
        private int _nHalfCut = 1;
        private int _nHOffset = 0;
        private int _nVOffset = 0;
        private float _fDPI = 8.0f;
        private float _fPageScale = 2.0f;
        /// <summary>
        /// 允许选择序号优先或重复优先
        /// </summary>
        public bool _nEnableSequenceRepeat = false;

        //打印全部页
        public bool PrintAll
        {
            get { return _bPrintAll; }
            set { _bPrintAll = value; }
        }
        //份数
        public int Copy
        {
            get { return _nCopy; }
            set { _nCopy = value; }
        }
        //序号个数
        public int Count
        {
            get { return _nCount; }
            set { _nCount = value; }
        }
        //含序号或数据库内容
        public bool HasSN
        {
            get { return _bHasSN; }
            set { _bHasSN = value; }
        }
        //逐份打印
        public bool OneByOne
        {
            get { return _bOneByOne; }
            set { _bOneByOne = value; }
        }
        //浓度 1..7
        public int Deepness
        {
            get { return _nDeepness; }
            set { _nDeepness = value; }
        }
        //翻转
        public PrintTurns Turn
        {
            get { return _turn; }
            set { _turn = value; }
        }
        //打印页码列表(int, 从0开始)
        public ArrayList PageIndexs
        {
            get { return _aPageIndexs; }
            set { _aPageIndexs = value; }
        }
        //半切 0:无 1:半切 2:分隔线
        public int HalfCut
        {
            get { return _nHalfCut; }
            set { _nHalfCut = value; }
        }
        //水平偏移(点)
        public int HOffset
        {
            get { return _nHOffset; }
            set { _nHOffset = value; }
        }
        //垂直偏移(点)
        public int VOffset
        {
            get { return _nVOffset; }
            set { _nVOffset = value; }
        }
        //分辨率(点/毫米)
        public float DPI
        {
            get { return _fDPI; }
            set { _fDPI = value; }
        }
        //打印缩放 = DPI / 4 (页面单位为1/4毫米)
        public float Page_Scale
        {
            get { return _fPageScale; }
            set { _fPageScale = value; }
        }

        /// <summary>
        /// The copy has its own page list.
        /// </summary>
        public PTDatas Clone()
        {
            PTDatas pt = (PTDatas)this.MemberwiseClone();
            pt._aPageIndexs = new ArrayList(this._aPageIndexs);
            return pt;
        }
    }
}
