using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using PrintSetup;
using PrintingControlInfo;

namespace SP_Editor
{
    /// <summary>
    /// 打印控制. Prints the pages of PrintSetup.PageIndexs, with their copies and serial steps,
    /// to the first printer of DevList, as soon as it is shown. Each page is drawn at the
    /// printer's resolution, cut into frames (PrintInfo) and sent with its page register
    /// (PAGE_REG_BITS); the status registers are read before each page, and an error stops the
    /// job with a message. Cancel stops it after the page being sent.
    /// </summary>
    public partial class frmPrintCtrl : Form
    {
        //打印头点数(每列 COLUMN_SIZE 字节)
        public const int HEAD_DOTS = PrintInfo.COLUMN_SIZE * 8;
        //选择序号的标记字符 №
        private const char SN_MARK = (char)0x2116;
        private const int TIMEOUT = 500;

        private const byte CMD_STATUS = 0x13;
        private const byte CMD_PAGE_REG = 0x14;
        private const byte CMD_PAGE_LENGTH = 0x15;
        private const byte CMD_CANCEL = 0x16;
        private const byte CMD_WIDTH = 0x18;

        private LanguageDef _ldLanguage = LanguageDef.LAN_CHS;
        private List<DevInfo> _devList = new List<DevInfo>();
        private PTDatas _ptSetup = new PTDatas();
        private Point _ptMargin = Point.Empty;
        private ArrayList _pageItems = new ArrayList();
        private DataTable _dtTable = null;
        private int _nDigitType = 0;
        private int _nSnTotal = 0;
        private PrintingControl _prtCtrl = new PrintingControl();
        private PRINTER_FLAG _prtFlag = new PRINTER_FLAG();
        private byte[] _btAnswer = new byte[8];
        private bool _bCancel = false;

        public frmPrintCtrl()
        {
            InitializeComponent();
        }

        #region 属性
        public LanguageDef Language
        {
            set { _ldLanguage = value; }
        }
        public List<DevInfo> DevList
        {
            set { _devList = value; }
        }
        public PTDatas PrintSetup
        {
            get { return _ptSetup; }
            set { _ptSetup = value; }
        }
        //视图中页面的起点
        public Point PageMargin
        {
            set { _ptMargin = value; }
        }
        public ArrayList PageItems
        {
            set { _pageItems = value; }
        }
        //数据库合并的数据表
        public DataTable DbTable
        {
            set { _dtTable = value; }
        }
        //序号类型(主窗口的 cb_numtype)
        public int DigitType
        {
            set { _nDigitType = value; }
        }
        //含选择序号的页数
        public int SnTotal
        {
            set { _nSnTotal = value; }
        }
        #endregion

        private void frmPrintCtrl_Load(object sender, EventArgs e)
        {
            SetLan();
        }

        private void SetLan()
        {
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                this.Text = "打印";
                lblState.Text = "正在打印...";
                btnCancel.Text = "取消";
            }
            else
            {
                this.Text = "Print";
                lblState.Text = "Printing...";
                btnCancel.Text = "Cancel";
            }
        }

        private void frmPrintCtrl_Shown(object sender, EventArgs e)
        {
            Application.DoEvents();
            DialogResult dr = PrintPages();
            this.DialogResult = dr;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _bCancel = true;
            btnCancel.Enabled = false;
        }

        #region 打印流程
        /// <summary>
        /// OK when every page went out, Cancel when the user stopped, Abort on an error.
        /// </summary>
        private DialogResult PrintPages()
        {
            List<int[]> jobs = MakeJobs();
            if (jobs.Count == 0)
            {
                return DialogResult.Cancel;
            }
            prgPrint.Maximum = jobs.Count;
            if (!OpenDevice())
            {
                ShowError(_ldLanguage == LanguageDef.LAN_CHS ? "无可用设备！" : "No device available");
                return DialogResult.Abort;
            }
            try
            {
                int nWidthValue = -1;
                for (int i = 0; i < jobs.Count; i++)
                {
                    Application.DoEvents();
                    if (_bCancel)
                    {
                        SendCmd(CMD_CANCEL, 0);
                        return DialogResult.Cancel;
                    }
                    GPageItem page = MakePage(jobs[i][0], jobs[i][1]);
                    PrintInfo info = new PrintInfo(page.PageSetup, _ptSetup);
                    // The width and cut mode go to the printer before the first page and whenever
                    // a page has another width.
                    int nValue = (info.PageInfo.WidthType << 8) + _ptSetup.HalfCut;
                    if (nValue != nWidthValue)
                    {
                        if (!SendCmd(CMD_WIDTH, (ushort)nValue))
                        {
                            return DialogResult.Abort;
                        }
                        nWidthValue = nValue;
                    }
                    if (!CheckStatus(page.PageSetup.MaterialType))
                    {
                        return DialogResult.Abort;
                    }
                    _prtCtrl.CurrentPage = jobs[i][0];
                    _prtCtrl.SNCount = jobs[i][1];
                    lblState.Text = (_ldLanguage == LanguageDef.LAN_CHS ? "正在打印 " : "Printing ") + (i + 1) + " / " + jobs.Count;
                    if (!SendPage(page, info, i == 0, i == jobs.Count - 1))
                    {
                        return DialogResult.Abort;
                    }
                    _prtCtrl.PagePrinted++;
                    prgPrint.Value = i + 1;
                }
                return WaitForEnd() ? DialogResult.OK : DialogResult.Abort;
            }
            finally
            {
                UsbCtrlFunc.CloseHandle(_prtCtrl.DevHandle);
                _prtCtrl.DevHandle = (IntPtr)(-1);
            }
        }

        /// <summary>
        /// Each job is {position in PageItems, serial step}. One by one (collated) prints the
        /// whole set once per copy; otherwise each page's copies follow each other. A page goes
        /// out its Repeat count of times: its serial sequence repeated (sequence priority) or each
        /// step repeated before the next (repeat priority).
        /// </summary>
        private List<int[]> MakeJobs()
        {
            List<int[]> jobs = new List<int[]>();
            int nCopy = Math.Max(1, _ptSetup.Copy);
            int nSets = _ptSetup.OneByOne ? nCopy : 1;
            int nEach = _ptSetup.OneByOne ? 1 : nCopy;
            for (int s = 0; s < nSets; s++)
            {
                foreach (object o in _ptSetup.PageIndexs)
                {
                    int nIndex = (int)o;
                    if (nIndex < 0 || nIndex >= _pageItems.Count)
                    {
                        continue;
                    }
                    GPageItem page = (GPageItem)_pageItems[nIndex];
                    int nSteps = GetSNSteps(page);
                    int nRepeat = GText.repeat_record != null && page.Index >= 0 && page.Index < GText.repeat_record.Length ? Math.Max(1, GText.repeat_record[page.Index]) : 1;
                    for (int k = 0; k < nSteps * nRepeat; k++)
                    {
                        for (int c = 0; c < nEach; c++)
                        {
                            jobs.Add(new int[] { nIndex, frmPrintSetup_TP.StaticSequenceRepeat ? k % nSteps : k / nRepeat });
                        }
                    }
                }
            }
            return jobs;
        }

        /// <summary>
        /// The number of serial steps of a page: the count of an increasing serial number, of
        /// the entries of a selected serial list, or of the data rows of a connected database
        /// text, whichever is largest; 1 when the job has no serial data.
        /// </summary>
        private int GetSNSteps(GPageItem page)
        {
            int nSteps = 1;
            if (!_ptSetup.HasSN)
            {
                return nSteps;
            }
            foreach (GBase gs in page.GraphicsItems)
            {
                GText t = gs as GText;
                GDbText dt = gs as GDbText;
                if (t != null && t.HasSN && GText.nupcountvalue != null && page.Index >= 0 && page.Index < GText.nupcountvalue.Length)
                {
                    nSteps = Math.Max(nSteps, GText.nupcountvalue[page.Index]);
                }
                if (t != null && t.IsSelectSN && t.SNTextList != null)
                {
                    nSteps = Math.Max(nSteps, GetSNTexts(t).Count);
                }
                if (dt != null && dt.IsConnected && _dtTable != null)
                {
                    nSteps = Math.Max(nSteps, _dtTable.Rows.Count);
                }
            }
            return nSteps;
        }

        private static List<string> GetSNTexts(GText t)
        {
            List<string> ls = new List<string>();
            foreach (string str in t.SNTextList)
            {
                if (!string.IsNullOrWhiteSpace(str))
                {
                    ls.Add(str);
                }
            }
            return ls;
        }

        /// <summary>
        /// A copy of the page at serial step nStep: increasing serial numbers stepped nStep
        /// times, the selected serial text of that step in place of its № mark, and the database
        /// texts on data row nStep. The page's own items are not changed.
        /// </summary>
        private GPageItem MakePage(int nIndex, int nStep)
        {
            GPageItem page = ((GPageItem)_pageItems[nIndex]).Copy();
            foreach (GBase gs in page.GraphicsItems)
            {
                gs.Zoom(1.0f);
                if (!_ptSetup.HasSN)
                {
                    continue;
                }
                GText t = gs as GText;
                BarCode bc = gs as BarCode;
                GDbText dt = gs as GDbText;
                if (t != null && t.HasSN)
                {
                    for (int l = 0; l < nStep; l++)
                    {
                        t.IncreaseSN();
                    }
                }
                if (t != null && t.IsSelectSN && t.SNTextList != null)
                {
                    List<string> ls = GetSNTexts(t);
                    if (nStep < ls.Count)
                    {
                        ReplaceSNMark(t, ls[nStep]);
                    }
                }
                if (bc != null && bc.HasSN)
                {
                    for (int l = 0; l < nStep; l++)
                    {
                        bc.IncreaseSN();
                    }
                }
                if (dt != null && dt.IsConnected && _dtTable != null && nStep < _dtTable.Rows.Count)
                {
                    DataRow row = _dtTable.Rows[nStep];
                    string[] sArr = new string[_dtTable.Columns.Count];
                    for (int j = 0; j < sArr.Length; j++)
                    {
                        sArr[j] = dt.HasTitle ? _dtTable.Columns[j].ColumnName + "：" + row[j].ToString() : row[j].ToString();
                    }
                    dt.SetText(nStep, sArr);
                }
            }
            return page;
        }

        /// <summary>
        /// Puts str in place of the № mark in the first row of a paragraph, each character a copy
        /// of the mark, as the preview lays it out: half a mark apart from 2 points after the
        /// mark, the characters after it moved along to clear the text.
        /// </summary>
        private static void ReplaceSNMark(GText t, string str)
        {
            for (int p = 0; p < t.paragraphitem.Count; p++)
            {
                if (t.paragraphitem[p].rowItems.Count == 0)
                {
                    continue;
                }
                RowItem row = t.paragraphitem[p].rowItems[0];
                for (int i = 0; i < row.charItems.Count; i++)
                {
                    if (row.charItems[i].Data != SN_MARK)
                    {
                        continue;
                    }
                    CharItem ci = row.charItems[i].Copy();
                    int nStep = row.GetCharWidth(i) / 2;
                    row.charItems.RemoveAt(i);
                    int x = ci.X + 2;
                    foreach (char c in str)
                    {
                        CharItem ch = ci.Copy();
                        ch.Data = c;
                        ch.X = x;
                        row.charItems.Insert(i++, ch);
                        x += nStep;
                    }
                    for (int j = i; j < row.charItems.Count; j++)
                    {
                        row.charItems[j].X += (str.Length - 2) * nStep + 2;
                    }
                    return;
                }
            }
        }
        #endregion

        #region 设备
        /// <summary>
        /// Opens the first printer of DevList; when that fails, resets it and tries once more.
        /// </summary>
        private bool OpenDevice()
        {
            if (_devList == null || _devList.Count == 0)
            {
                return false;
            }
            _prtCtrl.DevHandle = UsbCtrlFunc.OpenByPath(_devList[0].DevPath);
            if (_prtCtrl.DevHandle == (IntPtr)(-1) && UsbCtrlFunc.ResetDev(_devList[0].DevID) == 1)
            {
                Thread.Sleep(100);
                _prtCtrl.DevHandle = UsbCtrlFunc.OpenByPath(_devList[0].DevPath);
            }
            return _prtCtrl.DevHandle != (IntPtr)(-1);
        }

        private bool SendCmd(byte nCmd, ushort wValue)
        {
            if (UsbCtrlFunc.VendorReq(_prtCtrl.DevHandle, nCmd, wValue, _btAnswer, TIMEOUT) < 0)
            {
                ShowUsbError();
                return false;
            }
            _prtFlag.Refresh(_btAnswer);
            return true;
        }

        /// <summary>
        /// Reads the status registers; an error among them is shown and stops the job. The
        /// order is that of the print setup dialog.
        /// </summary>
        private bool CheckStatus(MaterialTypes mt)
        {
            if (!SendCmd(CMD_STATUS, 0))
            {
                return false;
            }
            SystemState_REG ss = _prtFlag.SystemState;
            MSTA_REG ms = _prtFlag.MaterialState;
            bool bChs = _ldLanguage == LanguageDef.LAN_CHS;
            string strError = null;
            if (ss.CoverOpen)
                strError = bChs ? "上盖未盖好" : "Cover is open";
            else if (ss.HeadPush)
                strError = bChs ? "设备忙" : "System busy";
            else if (ms.RibRdErr)
                strError = bChs ? "没检测到色带盒" : "Read ribbon error";
            else if (ms.RibEnd)
                strError = bChs ? "色带用完" : "Ribbon use up";
            else if (ms.LabRdErr && mt == MaterialTypes.TP)
                strError = bChs ? "没检测到贴纸盒" : "Read label error";
            else if (ms.LabEnd)
                strError = bChs ? "贴纸用完" : "Label use up";
            else if (!ss.MatIn)
                strError = bChs ? "测不到打印材料" : "Please load media";
            if (strError != null)
            {
                _prtCtrl.ErrorCode = 1;
                ShowError(strError);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Announces the page length, sends its frames (at most MAX_FRAME_CNT per transfer),
        /// compares the printer's sum of the data with its own, and then sends the page
        /// register, which prints the page.
        /// </summary>
        private bool SendPage(GPageItem page, PrintInfo info, bool bFirst, bool bLast)
        {
            byte[] data;
            using (Bitmap bmp = RenderPage(page, _ptSetup, info))
            {
                data = GetColumnData(bmp);
            }
            ushort nSum = 0;
            foreach (byte b in data)
            {
                nSum += b;
            }
            if (!SendCmd(CMD_PAGE_LENGTH, (ushort)info.PageInfo.ColumnCount))
            {
                return false;
            }
            _prtCtrl.PrintingStarted = true;
            _prtCtrl.CurrentFrame = 0;
            _prtCtrl.FrameLeft = info.FrameCount;
            while (_prtCtrl.FrameLeft > 0)
            {
                int nFrames = Math.Min(_prtCtrl.FrameLeft, PrintInfo.MAX_FRAME_CNT);
                byte[] buf = new byte[nFrames * PrintInfo.FRAME_SIZE];
                for (int f = 0; f < nFrames; f++)
                {
                    int nFrame = _prtCtrl.CurrentFrame + f;
                    int nAt = nFrame * PrintInfo.FRAME_DATA_SIZE;
                    int nLen = Math.Min(PrintInfo.FRAME_DATA_SIZE, data.Length - nAt);
                    int nPos = f * PrintInfo.FRAME_SIZE;
                    buf[nPos] = (byte)nFrame;
                    buf[nPos + 1] = (byte)(nFrame >> 8);
                    buf[nPos + 2] = (byte)nLen;
                    buf[nPos + 3] = (byte)(nLen >> 8);
                    Array.Copy(data, nAt, buf, nPos + 4, nLen);
                }
                if (UsbCtrlFunc.WriteData(_prtCtrl.DevHandle, buf, buf.Length, TIMEOUT) < 0)
                {
                    ShowUsbError();
                    return false;
                }
                _prtCtrl.CurrentFrame += nFrames;
                _prtCtrl.FrameTransferred += nFrames;
                _prtCtrl.FrameLeft -= nFrames;
                Application.DoEvents();
            }
            _prtCtrl.CheckSum = nSum;
            if (!SendCmd(CMD_STATUS, 0))
            {
                return false;
            }
            if (_prtFlag.CheckSum != _prtCtrl.CheckSum)
            {
                ShowError(_ldLanguage == LanguageDef.LAN_CHS ? "数据传输错误" : "Data transfer error");
                return false;
            }
            PAGE_REG_BITS reg = new PAGE_REG_BITS();
            reg.PageSt = bFirst ? 1 : 0;
            reg.PageEnd = 1;
            reg.PrtEnd = bLast ? 1 : 0;
            reg.Cut = _ptSetup.HalfCut;
            reg.Mat = (int)page.PageSetup.MaterialType;
            reg.Nodu = _ptSetup.Deepness;
            byte[] bReg = reg.ToBtyeArray();
            return SendCmd(CMD_PAGE_REG, (ushort)(bReg[0] | (bReg[1] << 8)));
        }

        /// <summary>
        /// After the last page the printer is polled until it stops printing (about 10 s at
        /// most), and errors it reports on the way stop the wait.
        /// </summary>
        private bool WaitForEnd()
        {
            for (int i = 0; i < 100; i++)
            {
                if (!SendCmd(CMD_STATUS, 0))
                {
                    return false;
                }
                if (!_prtFlag.SystemState.Prting)
                {
                    return true;
                }
                Application.DoEvents();
                Thread.Sleep(100);
            }
            return false;
        }

        private void ShowUsbError()
        {
            _prtCtrl.ErrorCode = Marshal.GetLastWin32Error();
            string strMsg = PrintingControl.FormatMessage(_prtCtrl.ErrorCode);
            ShowError((_ldLanguage == LanguageDef.LAN_CHS ? "通讯错误 " : "Communication error ") + _prtCtrl.ErrorCode + "\r\n" + strMsg);
        }

        private void ShowError(string strMsg)
        {
            if (_ldLanguage == LanguageDef.LAN_CHS)
            {
                MessageBox.Show(this, "错误信息：\r\n" + strMsg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                MessageBox.Show(this, "Error information:\r\n" + strMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region 页面点阵
        /// <summary>
        /// Draws the page's text area with the items' own drawing at Page_Scale dots per point
        /// and places it on the print head's dots: a bitmap ColumnCount wide (along the tape) and
        /// HEAD_DOTS high, the page at Offset.Y plus the offsets of the print setup. A page laid
        /// out across the tape (PageDirection false) is turned to run along it.
        /// </summary>
        internal static Bitmap RenderPage(GPageItem page, PTDatas ptSetup, PrintInfo info)
        {
            float fScale = ptSetup.Page_Scale;
            RectangleF rfValid = page.PageValidRect;
            Bitmap bmpPage = new Bitmap(Math.Max(1, (int)(rfValid.Width * fScale + 0.5f)), Math.Max(1, (int)(rfValid.Height * fScale + 0.5f)));
            using (Graphics g = Graphics.FromImage(bmpPage))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.None;
                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                g.ScaleTransform(fScale, fScale);
                g.TranslateTransform(-rfValid.X, -rfValid.Y);
                Point ptOffset = Point.Round(rfValid.Location);
                foreach (GBase gs in page.GraphicsItems)
                {
                    GText t = gs as GText;
                    if (t != null)
                    {
                        t.OnPreparePrinting(g, new Size(4000, 4000), ptOffset, ptSetup);
                    }
                    else
                    {
                        gs.Draw(Rectangle.Empty, g);
                    }
                }
            }
            if (!page.PageSetup.PageDirection)
            {
                bmpPage.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            if (ptSetup.Turn == PrintTurns.Horizontal)
                bmpPage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            else if (ptSetup.Turn == PrintTurns.Vertical)
                bmpPage.RotateFlip(RotateFlipType.RotateNoneFlipY);
            else if (ptSetup.Turn == PrintTurns.HorizontalVertical)
                bmpPage.RotateFlip(RotateFlipType.RotateNoneFlipXY);

            Bitmap bmpHead = new Bitmap(Math.Max(1, info.PageInfo.ColumnCount), HEAD_DOTS);
            using (Graphics g = Graphics.FromImage(bmpHead))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.NearestNeighbor;
                g.DrawImage(bmpPage, new Rectangle(ptSetup.HOffset, info.PageInfo.Offset.Y + ptSetup.VOffset, bmpPage.Width, bmpPage.Height),
                    0, 0, bmpPage.Width, bmpPage.Height, GraphicsUnit.Pixel);
            }
            bmpPage.Dispose();
            return bmpHead;
        }

        /// <summary>
        /// COLUMN_SIZE bytes per column, dot 0 (the top) in the high bit of the first byte; a dot
        /// is printed where the pixel is darker than middle grey.
        /// </summary>
        internal static byte[] GetColumnData(Bitmap bmpHead)
        {
            int w = bmpHead.Width, h = Math.Min(bmpHead.Height, HEAD_DOTS);
            byte[] data = new byte[w * PrintInfo.COLUMN_SIZE];
            BitmapData bd = bmpHead.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            int[] pixels = new int[bd.Stride / 4 * h];
            Marshal.Copy(bd.Scan0, pixels, 0, pixels.Length);
            bmpHead.UnlockBits(bd);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    int c = pixels[y * (bd.Stride / 4) + x];
                    if (((c >> 16) & 0xFF) + ((c >> 8) & 0xFF) + (c & 0xFF) < 384)
                    {
                        data[x * PrintInfo.COLUMN_SIZE + y / 8] |= (byte)(0x80 >> (y % 8));
                    }
                }
            }
            return data;
        }
        #endregion
    }
}
