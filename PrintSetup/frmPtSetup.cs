/*
 * A modal print-settings dialog for a USB label printer: it edits a working copy of the print
 * options, turns the chosen page range into a list of zero-based page indexes, and checks the
 * printer before it accepts. On load it clones the caller's settings into a temporary object that
 * the control handlers update, and only a successful OK clones that object back into the public
 * settings. The OK button and the timer drive the device through the same chain: open a handle to
 * the first listed device, ask whether it is idle, read version and status, and remove material if
 * needed. Every command reply lands in one shared eight-byte buffer, so each check reads whatever
 * the most recent command left there. While the printer is busy the timer keeps polling, and it
 * hands back to the status check once the printer is idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;

namespace PrintSetup
{
    public partial class frmPtSetup : Form
    {
        #region private variant
        /// <summary>
        /// Set until Load finishes, so handlers reacting to values that Init assigns do not
        /// overwrite the working copy or move focus.
        /// </summary>
        private bool _bInitializing = true;
        /// <summary>
        /// Selects which stage the timer tick runs; it is compared against eTimerType values.
        /// </summary>
        private int _nTimerID = 0;

        /// <summary>
        /// Working copy edited by the controls. It is cloned from _ptSetup on load and cloned back
        /// only on a successful OK, so Cancel leaves the caller's settings untouched.
        /// </summary>
        private PTDatas _ptTmp = new PTDatas();
        private PTDatas _ptSetup = new PTDatas();

        /// <summary>
        /// -1 marks that no handle is open; GetDevName, the close handler and every check compare
        /// against a fresh IntPtr(-1).
        /// </summary>
        private IntPtr _lpDevHandle = new IntPtr(-1);
        /// <summary>
        /// Reply buffer filled by every VendorReq call. Status flags are read from bytes 0 and 1,
        /// ribbon state from byte 6 and the version from byte 7.
        /// </summary>
        private Byte[] _btAnswer = new Byte[8];

        /// <summary>
        /// Filled by CheckSystemInfo and joined into one message by ShowErrorMsg.
        /// </summary>
        private ArrayList _aErrorMsgList = new ArrayList();

        private PageSetup.PageSetupInfo _pgSetup = new PageSetup.PageSetupInfo();

        private int _nPageCount = 0;
        private int _nCurrentPage = 0;

        private List<DevInfo> _devList = new List<DevInfo>();

        /// <summary>
        /// Zero-based page indexes built by MakePageIndexs. The list is handed to the working copy
        /// by reference, not copied.
        /// </summary>
        private ArrayList _aPageIndexs = new ArrayList();

        /// <summary>
        /// Cleared while a timer stage runs, so a tick that arrives through DoEvents inside a stage
        /// cannot start the same stage again.
        /// </summary>
        bool _bOK = true;

        /// <summary>
        /// Version byte read during OK and compared with 17 when deciding whether to lower the
        /// density.
        /// </summary>
        int _nSystemVersion = 0;

        #endregion

        #region Initialization
        public frmPtSetup()
        {
            InitializeComponent();
        }
        #endregion

        #region Interface
        /// <summary>
        /// The caller sets this before showing the dialog and reads it after DialogResult.OK; on OK
        /// the instance is replaced by a clone of the working copy.
        /// </summary>
        public PTDatas PrintSetup
        {
            set
            {
                _ptSetup = value;
            }
            get
            {
                return _ptSetup;
            }
        }
        /// <summary>
        /// GetDevName closes any handle passed in here before it reopens the device from the list.
        /// </summary>
        public IntPtr DevHandle
        {
            set
            {
                _lpDevHandle = value;
            }
        }
        public PageSetup.PageSetupInfo PageSetup
        {
            set
            {
                _pgSetup = value;
            }
            get
            {
                return _pgSetup;
            }
        }
        /// <summary>
        /// Total number of pages; it is the exclusive upper bound for every page index.
        /// </summary>
        public int PageCount
        {
            set
            {
                _nPageCount = value;
            }
        }
        /// <summary>
        /// Zero-based current page; the current-page option turns it into one-based text before
        /// parsing.
        /// </summary>
        public int CurrentPage
        {
            set
            {
                _nCurrentPage = value;
            }
        }
        /// <summary>
        /// GetDevName always opens element 0, so the order of this list decides which device is
        /// used.
        /// </summary>
        public List<DevInfo> DevList
        {
            set
            {
                _devList = value;
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// Rebuilds _devList through the callback, which is invoked once for each device path
        /// found.
        /// </summary>
        private void EnumerateDevs()
        {
            _devList.Clear();
            UsbCtrlFunc.EnumrateTpDevs(new UsbCtrlFunc.EnumDevCallBack(EnumDevCallBack));
        }
        /// <summary>
        /// Keeps only devices whose reported name matches one of the two accepted model names and
        /// drops all others.
        /// </summary>
        private void EnumDevCallBack(String devPath)
        {
            DevInfo devinfo = new DevInfo(devPath);
            if ((devinfo.DevName == "Vellevia TP80") || (devinfo.DevName == "Vellevia TP76i"))
            {
                _devList.Add(devinfo);
            }
        }
        /// <summary>
        /// Adds one index only when it lies in 0..nPageCount-1. Out-of-range pages are ignored
        /// without error, and duplicates are kept.
        /// </summary>
        private void AddPageIndex(int nIndex, int nPageCount)
        {
            if ((nIndex >= nPageCount) || (nIndex < 0))
                return;
            _aPageIndexs.Add(nIndex);
        }
        /// <summary>
        /// Adds a run of indexes in the order it was written, so "5-3" yields 4,3,2 (zero-based).
        /// An end past the last page is clamped: start 2 and end 20 with 10 pages adds 2..9. A run
        /// whose lower end is already past the last page adds nothing, and negative indexes are
        /// filtered by the single-index overload.
        /// </summary>
        private void AddPageIndex(int nStartIndex, int nEndIndex, int nPageCount)
        {
            int i = 0;
            if (nStartIndex <= nEndIndex)
            {
                if (nStartIndex >= nPageCount)
                    return;

                if (nEndIndex >= nPageCount)
                    nEndIndex = nPageCount - 1;

                for (i = nStartIndex; i <= nEndIndex; i++)
                    AddPageIndex(i, nPageCount);
            }
            else
            {
                // In a descending run the lower bound is nEndIndex, so that end decides whether
                // anything is in range, and the start is the one clamped.
                if (nEndIndex >= nPageCount)
                    return;

                if (nStartIndex >= nPageCount)
                    nStartIndex = nPageCount - 1;

                for (i = nStartIndex; i >= nEndIndex; i--)
                    AddPageIndex(i, nPageCount);
            }
        }
        /// <summary>
        /// 禁止(允许)操作面板上的所有控件
        /// </summary>
        /// <param name="bEnabled">是否允许操作</param>
        private void EnableAllItems(Boolean bEnabled)
        {
            rdoAll.Enabled = bEnabled;
            rdoCurentPage.Enabled = bEnabled;
            rdoPart.Enabled = bEnabled;
            // The range box is only touched when a partial range is chosen, so disabling and
            // re-enabling the panel does not enable it under "all pages".
            if (_ptTmp.PrintAll == false)
                tbxRange.Enabled = bEnabled;
            nudCopy.Enabled = bEnabled;
            cbxOneByOne.Enabled = bEnabled;
            cmbDeepness.Enabled = bEnabled;
            cmbTurn.Enabled = bEnabled;
            btnPageSetup.Enabled = bEnabled;
            btnRefresh.Enabled = bEnabled;
            btnOK.Enabled = bEnabled;
            // The serial-number group stays disabled whenever the settings have no serial number,
            // whatever bEnabled is.
            if (_ptTmp.HasSN == false)
                gbxSN.Enabled = false;
            else
                gbxSN.Enabled = bEnabled;

            // Putting focus back on OK after a check lets Enter trigger it again.
            if (bEnabled == true)
                btnOK.Focus();
        }
        /// <summary>
        /// 检查输入的字符串的有效性
        /// </summary>
        /// <param name="strCheck">输入的检查字符串</param>
        /// <returns>true为有效，false为无效</returns>
        private Boolean CheckString(String strCheck)
        {
            // This is a syntax check only. It rejects empty input, a leading or trailing comma,
            // ",," and "--", so "1,,3" fails and "1,3,5-12" passes. Strings such as "3-", "-5" or
            // "1-2-3" pass and are left to FormatStringToNum.
            if (strCheck.Length == 0)
                return false;
            char cTmp1 = strCheck[0];
            if (cTmp1 == ',')
                return false;
            cTmp1 = strCheck[strCheck.Length - 1];
            if (cTmp1 == ',')
                return false;
            // The loop stops one character short of the end because each step also looks at the
            // next character.
            for (int i = 0; i < strCheck.Length - 1; i++)
            {
                cTmp1 = strCheck[i];
                if (cTmp1 == ',')
                {
                    cTmp1 = strCheck[i + 1];
                    if (cTmp1 == ',')
                        return false;
                }
                else if (cTmp1 == '-')
                {
                    cTmp1 = strCheck[i + 1];
                    if (cTmp1 == '-')
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 将输入的页码范围字符串分解成页码与索引的对应关系
        /// </summary>
        /// <param name="strInput">输入页码范围字符串</param>
        /// <param name="nPageCount">打印页数</param>
        private void FormatStringToNum(String strInput, int nPageCount)
        {
            // Walks the text once and gathers digits into s. nPos1 holds the position of the last
            // comma and nPos2 the position of the last dash. Comparing the gap after a separator
            // with s.Length tells whether s is the number that directly follows that separator,
            // which is how the end of a range is told apart from a single page.
            String s = "";
            int nStartIndex = 0;
            int nEndIndex = 0;
            int nTmp = 0;
            char cTmp = '0';
            int nPos1 = -1;
            int nPos2 = -1;
            for (int i = 0; i < strInput.Length; i++)
            {
                cTmp = strInput[i];
                // Char.IsNumber also accepts Unicode digits outside 0-9, but the KeyPress filter
                // limits typed input to ASCII digits.
                if (Char.IsNumber(cTmp))
                {
                    s += strInput[i];
                }
                else if (cTmp == ',')
                {
                    nPos1 = i;
                    // Here s fills the whole gap after the last dash, so it closes a range "a-b".
                    // An empty s means the range is open at the end and runs to the last page, so
                    // "3-," gives 2..last.
                    if ((nPos1 - (nPos2 + 1)) == s.Length && nPos2 != -1)
                    {
                        if (s.Length == 0)
                        {
                            nTmp = nPageCount - 1;
                        }
                        else
                        {
                            nTmp = Convert.ToInt32(s) - 1;
                        }
                        if ((nStartIndex > nPageCount) && (s.Length == 0))
                            continue;
                        // Pages become zero-based here, so "5-12," calls AddPageIndex(4, 11, ...).
                        AddPageIndex(nStartIndex, nTmp, _nPageCount);
                    }
                    else
                        AddPageIndex(Convert.ToInt32(s) - 1, _nPageCount);
                    // s is cleared after every separator so that the position test can recognise
                    // the next number.
                    s = "";
                }
                else if (cTmp == '-')
                {
                    // Marks the start of a range. An empty s, as in "-5", starts the range at page
                    // 1, index 0.
                    nPos2 = i;
                    if ((nPos2 - (nPos1 + 1)) == s.Length)
                    {
                        if (s.Length == 0)
                        {
                            nStartIndex = 0;
                        }
                        else
                        {
                            nStartIndex = Convert.ToInt32(s) - 1;
                        }
                    }
                    s = "";
                }
            }
            // The digits left after the loop are handled here. If they follow the last comma they
            // are a single page. With no separator at all they also count as a single page,
            // because nPos1 starts at -1 and -1+1+length equals the whole length, so "7" adds
            // index 6.
            if ((nPos1 + 1 + s.Length) == strInput.Length)
            {
                AddPageIndex(Convert.ToInt32(s) - 1, _nPageCount);
            }
            else if ((nPos2 + 1 + s.Length) == strInput.Length)
            {
                // Otherwise the trailing digits follow a dash and close a range; empty trailing
                // digits run to the last page, so "3-" adds 2..last.
                if (s.Length == 0)
                {
                    nTmp = _nPageCount - 1;
                }
                else
                {
                    nTmp = Convert.ToInt32(s) - 1;
                }

                if ((nStartIndex > nPageCount) && (s.Length == 0))
                    return;
                AddPageIndex(nStartIndex, nTmp, _nPageCount);
            }
        }
        /// <summary>
        /// 初始化面板
        /// </summary>
        private void Init()
        {
            // The dialog always opens on "all pages"; a saved range is not restored.
            _ptTmp.PrintAll = true;
            rdoAll.Checked = true;

            //tbxRange页码范围
            tbxRange.LostFocus += new System.EventHandler(this.tbxRange_LostFocus);
            // The range box is disabled to match the "all pages" choice. Its LostFocus handler is
            // attached here in code rather than in the designer.
            tbxRange.Enabled = false;

            nudCopy.Value = _ptTmp.Copy;
            cbxOneByOne.Checked = _ptTmp.OneByOne;
            // Deepness 1..5 maps to list positions 0..4, and the Turn enum value is used directly
            // as the flip-list position. A value outside those ranges makes the SelectedIndex
            // setter throw.
            cmbDeepness.SelectedIndex = (int)(_ptTmp.Deepness - 1);
            cmbTurn.SelectedIndex = (int)_ptTmp.Turn;

            if (_ptTmp.HasSN == false)
            {
                gbxSN.Enabled = false;
            }
            else
            {
                gbxSN.Enabled = true;
                nudCount.Value = _ptTmp.Count;
            }
            // Shows idle printer text before any device has been contacted.
            SetDevInfoAll((int)SetPrinterInfo.IDLE);
        }
        /// <summary>
        /// 设置面板上的打印机的相关信息
        /// </summary>
        /// <param name="nSwitch">设置信息类型</param>
        private void SetDevInfoAll(int nSwitch)
        {
            // Every status change stops the timer, so a caller that wants polling to continue must
            // enable it again afterwards.
            tmrMain.Enabled = false;
            switch (nSwitch)
            {
                case (int)SetPrinterInfo.FIND_DEV:
                    lblPrinterName.Text = "正在查找设备……";
                    lblPrinterState.Text = "未知";
                    lblPrinterType.Text = "未知";
                    lblPrinterOther.Text = "未知";
                    break;
                case (int)SetPrinterInfo.NO_DEV:
                    lblPrinterName.Text = "无可用设备！";
                    lblPrinterState.Text = "未知";
                    lblPrinterType.Text = "未知";
                    lblPrinterOther.Text = "请检查设备电源是否打开、USB连线是否正确连接、驱动是否被正确安装！";
                    break;
                case (int)SetPrinterInfo.OPEN_DEV_ERR:
                    lblPrinterName.Text = "硕方SP系列标牌打印机";
                    lblPrinterState.Text = "系统错误";
                    lblPrinterType.Text = "USB";
                    lblPrinterOther.Text = "请检查USB连线是否正确连接，并重启打印机！";
                    break;
                // BUSY leaves the state label alone; the caller fills it from the status byte with
                // FormatCurrentJob.
                case (int)SetPrinterInfo.BUSY:
                    lblPrinterName.Text = "硕方SP系列标牌打印机";
                    lblPrinterType.Text = "USB";
                    lblPrinterOther.Text = "当前设置：" + _pgSetup.PageSize.Name + "(" + _pgSetup.GetMaterialTypeName() + ")";
                    break;
                case (int)SetPrinterInfo.IDLE:	//Free
                    lblPrinterName.Text = "硕方SP系列标牌打印机";
                    lblPrinterState.Text = "正常";
                    lblPrinterType.Text = "USB";
                    lblPrinterOther.Text = "当前设置：" + _pgSetup.PageSize.Name + "(" + _pgSetup.GetMaterialTypeName() + ")";
                    break;
            }
        }
        private void SetDevInfo_State(String str)
        {
            lblPrinterState.Text = str;
        }
        /// <summary>
        /// 根据设备ID获取设备句柄
        /// </summary>
        /// <returns>true为正常,false为失败</returns>
        private Boolean GetDevName()
        {
            // Any handle already held is closed first, so each call reopens the device from
            // scratch.
            if (_lpDevHandle != new IntPtr(-1))
            {
                UsbCtrlFunc.CloseHandle(_lpDevHandle);
                _lpDevHandle = new IntPtr(-1);
            }
            if (_devList.Count == 0)
                return false;
            // Only the first listed device is used. If opening fails, the device is reset and
            // opened once more after 100 ms.
            _lpDevHandle = UsbCtrlFunc.OpenByPath((_devList[0] as DevInfo).DevPath);
            if (_lpDevHandle != new IntPtr(-1))
            {
                return true;
            }
            else
            {
                if (UsbCtrlFunc.ResetDev((_devList[0] as DevInfo).DevID) != 1)
                {
                    return false;
                }
                else
                {
                    Thread.Sleep(100);
                    _lpDevHandle = UsbCtrlFunc.OpenByPath((_devList[0] as DevInfo).DevPath);
                    if (_lpDevHandle != new IntPtr(-1))
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        /// <summary>
        /// Returns byte 7 of the reply as the version, or the error code if the command fails.
        /// </summary>
        private int GetSystemVersion()
        {
            if (SendCmd((byte)USBCommand.GET_SYSTEM_VERSION) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            return _btAnswer[7];
        }
        /// <summary>
        /// 发送sp指令的通用接口
        /// </summary>
        /// <param name="nCmd">操作指令</param>
        /// <returns>true为正常,false为错误</returns>
        private Boolean SendCmd(Byte nCmd)
        {
            return SendCmd(nCmd, 0);
        }
        /// <summary>
        /// 发送sp指令的通用接口
        /// </summary>
        /// <param name="wIndex">操作指令</param>
        /// <param name="wValue">指令参数</param>
        /// <returns>true为正常,false为错误</returns>
        private Boolean SendCmd(Byte wIndex, UInt16 wValue)
        {
            // A negative result counts as a failed request. The port is then reset and the request
            // retried once after a 3 s pause; if the port reset itself fails, the handle is
            // reopened and the request retried instead. A second failure returns false. Both paths
            // block the UI thread while they wait.
            if (UsbCtrlFunc.VendorReq(_lpDevHandle, wIndex, wValue, _btAnswer, 500) < 0)
            {
                if (!UsbCtrlFunc.ResetPort(_lpDevHandle))
                {
                    // 断线过程重置异常有线概率,先尝试关闭设备重新打开发送；再重置设备重新发送
                    if (GetDevName() == false)
                        return false;
                    if (UsbCtrlFunc.VendorReq(_lpDevHandle, wIndex, wValue, _btAnswer, 500) < 0)
                        return false;
                }
                else
                {
                    System.Threading.Thread.Sleep(3000);
                    if (UsbCtrlFunc.VendorReq(_lpDevHandle, wIndex, wValue, _btAnswer, 500) < 0)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 检查设备的色带相关情况
        /// </summary>
        /// <returns>1为正常,-1为Sp系统错误</returns>
        private int CheckRibbon()
        {
            // Polls the status every 100 ms, up to 10 times, until byte 6 is non-zero, and leaves
            // that byte in the buffer for the caller. About one second with no answer counts as an
            // error. DoEvents keeps the window responsive, so timer ticks can run during the wait.
            int nCount = 0;
            if (SendCmd((byte)USBCommand.CHECK_RIBBON) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            while (nCount < 10 && _btAnswer[6] == 0)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
                if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO) == false)
                    return (int)USBFunRet.XPANEL_FUNC_ERROR;
                nCount++;
            }
            if (nCount >= 10)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            return (int)USBFunRet.XPANEL_FUNC_SUCCEED;
        }
        /// <summary>
        /// 检查系统的相关信息
        /// </summary>
        /// <returns>1为系统状态正常,0为状态异常但可继续操作,2为需要重复此项操作,-1为系统错误</returns>
        private int CheckSystemInfo()
        {
            // The status is requested twice, 30 ms apart, and only the second reply is examined.
            if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO, (ushort)0) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            System.Threading.Thread.Sleep(30);
            if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO, (ushort)0) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;

            _aErrorMsgList.Clear();
            GC.Collect();

            // Each set flag bit in bytes 0 and 1 adds one message line, so several faults are
            // reported together.
            if ((Convert.ToInt32(_btAnswer[0]) & 0x10) == 0x10)
            {
                _aErrorMsgList.Add("　　打印头升降故障\r\n");
            }
            if ((Convert.ToInt32(_btAnswer[0]) & 0x20) == 0x20)
            {
                _aErrorMsgList.Add("　　清洁装置故障\r\n");
            }
            if ((Convert.ToInt32(_btAnswer[0]) & 0x40) == 0x40)
            {
                _aErrorMsgList.Add("　　色带已用完\r\n");
            }
            if ((Convert.ToInt32(_btAnswer[0]) & 0x80) == 0x80)
            {
                _aErrorMsgList.Add("　　贴纸已用完\r\n");
            }
            if ((Convert.ToInt32(_btAnswer[1]) & 0x1) == 0x1)
            {
                _aErrorMsgList.Add("　　打印介质异常\r\n");
            }
            if ((Convert.ToInt32(_btAnswer[1]) & 0x2) == 0x2)
            {
                _aErrorMsgList.Add("　　前外罩打开\r\n");
            }

            // The ribbon state is byte 6 after CheckRibbon's polling. Value 1 adds nothing, 2 and
            // 3 each add a message, and other values are ignored.
            int nRet = CheckRibbon();
            if (nRet != 1)
            {
                _aErrorMsgList.Add("　　系统错误\r\n");
            }
            else
            {
                switch (_btAnswer[6])
                {
                    case 0x1:
                        break;
                    case 0x2:
                        _aErrorMsgList.Add("　　色带异常\r\n");
                        break;
                    case 0x3:
                        _aErrorMsgList.Add("　　色带已用完\r\n");
                        break;
                }
            }

            // If any message was collected, it is shown at once and the result becomes 0, so the
            // OK path does not accept. Otherwise nRet stays CheckRibbon's result.
            if (_aErrorMsgList.Count > 0)
            {
                SetDevInfo_State("...");
                ShowErrorMsg();
                nRet = 0;
            }
            if (_aErrorMsgList.Count == 1)
            {
                if ((Convert.ToInt32(_btAnswer[1]) & 0x10) == 0x10 ||
                   (Convert.ToInt32(_btAnswer[1]) & 0x20) == 0x20)
                {
                    DialogResult dr = DialogResult.None;
                    if (dr == DialogResult.Yes)
                    {
                        MessageBox.Show((IWin32Window)this, "请先取出送料盒内的打印介质！", "提示");
                        nRet = 2;
                    }
                    else if (dr == DialogResult.No)
                    {
                        MessageBox.Show((IWin32Window)this, "请您首先清除打印机内的介质然后继续！", "提示",MessageBoxButtons.OK,MessageBoxIcon.Warning);
                    }
                }
            }
            // The OK path closes the dialog only on the success value, and 2 triggers material
            // removal in both callers.
            return nRet;
        }
        /// <summary>
        /// The printer counts as idle only if bit 0 of byte 0 is clear and a second read 30 ms
        /// later shows all four low bits clear. Every other reading counts as busy.
        /// </summary>
        private int IsStandBy()
        {
            if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            if ((_btAnswer[0] & 0x1) == 0)
            {
                Thread.Sleep(30);
                if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO) == false)
                    return (int)USBFunRet.XPANEL_FUNC_ERROR;
                if ((_btAnswer[0] & 0xf) == 0)
                {
                    return (int)ePrinterStatus.STATUS_STANDBY;
                }
            }
            return (int)ePrinterStatus.STATUS_BUSY;
        }
        private int RemoveMaterial()
        {
            // Sends the removal command, then reads the status up to five times, 30 ms apart,
            // waiting for bit 2 of byte 0. If the bit never appears, the exception code is
            // returned rather than the error code.
            const byte CUTTING_MATERIAL_SUCCESS = 0x4;

            if (SendCmd((byte)USBCommand.REMOVE_MATERIAL) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            for (int nCountRem = 0; nCountRem < 5; nCountRem++)
            {
                Application.DoEvents();
                Thread.Sleep(30);
                if (SendCmd((byte)USBCommand.GET_SYSTEM_INFO) == false)
                    return (int)USBFunRet.XPANEL_FUNC_ERROR;
                if ((_btAnswer[0] & CUTTING_MATERIAL_SUCCESS) == CUTTING_MATERIAL_SUCCESS)
                    return (int)USBFunRet.XPANEL_FUNC_SUCCEED;
            }
            return (int)USBFunRet.XPANEL_FUNC_EXCEPTION;
        }
        /// <summary>
        /// Picks the state text from the lowest set bit among the four low bits of byte 0, so a set
        /// bit 0 wins over the others. With none of them set the state reads normal.
        /// </summary>
        private void FormatCurrentJob()
        {
            if ((Convert.ToInt32(_btAnswer[0]) & 0x1) == 0x1)
                SetDevInfo_State("打印中...");
            else if ((Convert.ToInt32(_btAnswer[0]) & 0x2) == 0x2)
                SetDevInfo_State("清洁中...");
            else if ((Convert.ToInt32(_btAnswer[0]) & 0x4) == 0x4)
                SetDevInfo_State("走板中...");
            else if ((Convert.ToInt32(_btAnswer[0]) & 0x8) == 8)
                SetDevInfo_State("自检中...");
            else
                SetDevInfo_State("正常");
        }
        private void ShowErrorMsg()
        {
            // Joins the header and every collected line into one text shown in a single modal box.
            String strErrorMessage = "错误信息：                    \r\n";   //错误窗口第一行最宽
            for (int i = 0; i < _aErrorMsgList.Count; i++)
                strErrorMessage += (String)_aErrorMsgList[i];
            MessageBox.Show((IWin32Window)this, strErrorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 根据对话框中的选择生成实际的打印页码与索引的关系
        /// </summary>
        /// <returns>true为成功,false为失败</returns>
        private Boolean MakePageIndexs()
        {
            // Builds the index list that the working copy carries. An empty box under the range
            // option falls back to all pages.
            String s = tbxRange.Text;

            _aPageIndexs.Clear();

            if (s.Length == 0 && rdoPart.Checked == true)
            {
                rdoAll.Checked = true;
                _ptTmp.PrintAll = true;
            }
            if (_ptTmp.PrintAll == false)
            {
                if (rdoPart.Checked == true)
                {
                    if (CheckString(s) == false)
                    {
                        MessageBox.Show((IWin32Window)this, "打印范围无效。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        tbxRange.Focus();
                        tbxRange.SelectAll();
                        return false;
                    }
                }
                else if (rdoCurentPage.Checked == true)
                {
                    // The current-page option reuses the parser by turning the zero-based page
                    // into one-based text, so page 0 becomes "1".
                    s = Convert.ToString(_nCurrentPage + 1);
                }

                FormatStringToNum(s, _nPageCount);

                // A range with no page inside 1.._nPageCount leaves the list empty, and that is
                // rejected the same way as bad syntax.
                if (_aPageIndexs.Count == 0)
                {
                    MessageBox.Show((IWin32Window)this, "打印范围无效。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tbxRange.Focus();
                    tbxRange.SelectAll();
                    return false;
                }
                // The list object itself is shared, and the next MakePageIndexs call clears it.
                _ptTmp.PageIndexs = _aPageIndexs;
            }
            else
            {
                // For all pages the indexes are 0.._nPageCount-1 in order; with zero pages the
                // list is empty but still accepted.
                for (int i = 0; i < _nPageCount; i++)
                    _aPageIndexs.Add(i);
                _ptTmp.PageIndexs = _aPageIndexs;
            }
            return true;
        }
        #endregion

        #region ActionListen
        private void frmPtSetup_Load(object sender, EventArgs e)
        {
            // Gives OK the default-button look.
            btnOK.NotifyDefault(true);

            // The clone is made first so that Init and the later handlers change only the copy.
            _ptTmp = _ptSetup.Clone();
            Init();

            // Everything has been initialized so turn flag off to allow listeners to pay attention
            // to events from the controls in this form
            _bInitializing = false;
        }

        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Changes made by Init are skipped. Each button that becomes checked sets PrintAll and
            // the range box state; events for a button becoming unchecked do nothing.
            if (_bInitializing == true)
                return;
            RadioButton rb = (RadioButton)sender;
            if (rb == rdoAll)
            {
                if (rb.Checked == true)
                {
                    _ptTmp.PrintAll = true;
                    tbxRange.Text = "";
                    tbxRange.Enabled = false;
                }
            }
            else if (rb == rdoPart)
            {
                if (rb.Checked == true)
                {
                    _ptTmp.PrintAll = false;
                    tbxRange.Enabled = true;
                    tbxRange.Focus();
                }
            }
            else if (rb == rdoCurentPage)
            {
                if (rb.Checked == true)
                {
                    _ptTmp.PrintAll = false;
                    tbxRange.Text = "";
                    tbxRange.Enabled = false;
                }
            }
        }
        private void tbxRange_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits, comma, dash, backspace and delete pass through, and any other typed
            // character is swallowed. Pasted text is not filtered here.
            if (e.KeyChar >= '0' && e.KeyChar <= '9')
                return;
            if (e.KeyChar == ',' || e.KeyChar == '-')
                return;
            if (e.KeyChar == 0x08 || e.KeyChar == 0x7F)
                return;
            e.Handled = true;
        }
        private void tbxRange_LostFocus(System.Object sender, System.EventArgs e)
        {
            if (_bInitializing == true)
                return;
            // Leaving the box empty switches back to "all pages".
            if (tbxRange.Text.Length == 0)
                rdoAll.Checked = true;
        }
        /// <summary>
        /// Copies are stored when the control validates, not on each change of the value.
        /// </summary>
        private void nudCopy_Validated(object sender, EventArgs e)
        {
            _ptTmp.Copy = (int)nudCopy.Value;
        }
        private void nudCount_Validated(object sender, EventArgs e)
        {
            _ptTmp.Count = (int)nudCount.Value;
        }
        /// <summary>
        /// This handler has no _bInitializing guard, so Init's assignment of Checked runs it and
        /// writes back the same value. The label image follows the box: index 1 when checked, 0
        /// when not.
        /// </summary>
        private void cbxOneByOne_CheckedChanged(object sender, EventArgs e)
        {
            _ptTmp.OneByOne = cbxOneByOne.Checked;
            if (cbxOneByOne.Checked == true)
            {
                lblOBO.ImageIndex = 1;
            }
            else
            {
                lblOBO.ImageIndex = 0;
            }
        }
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bInitializing == true)
                return;
            ComboBox cb = (ComboBox)sender;
            if (cb == cmbDeepness)
            {
                // List positions 0..4 map back to density 1..5, and the flip position is cast
                // straight to the enum.
                _ptTmp.Deepness = cb.SelectedIndex + 1;
            }
            if (cb == cmbTurn)
            {
                _ptTmp.Turn = (PrintTurns)cb.SelectedIndex;
            }
        }

        /// <summary>
        /// The tick runs one of three stages. The find stage opens a handle and moves on to the
        /// check stage. The check stage either keeps polling a busy printer or checks its status,
        /// possibly removing material and moving to the third stage. The third stage polls until
        /// the printer is idle and then returns to the check stage. SetDevInfoAll stops the timer,
        /// so branches that call it and still want polling enable it again.
        /// </summary>
        private void tmrMain_Tick(object sender, EventArgs e)
        {
            //Change State
            if (_nTimerID == (int)eTimerType.TIMER_FINDDEV && _bOK == true)
            {
                // The flag blocks re-entry while this stage runs.
                _bOK = false;
                if (GetDevName() == true)
                {
                    _nTimerID = (int)eTimerType.TIMER_CHECK;
                }
                else
                {
                    SetDevInfoAll((int)SetPrinterInfo.NO_DEV);
                    EnableAllItems(true);
                }
                _bOK = true;
            }
            else if (_nTimerID == (int)eTimerType.TIMER_CHECK && _bOK == true)
            {
                _bOK = false;

                int nCheckRet = 0;
                nCheckRet = IsStandBy();
                if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                {
                    SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                    EnableAllItems(true);
                }
                else if (nCheckRet == (int)ePrinterStatus.STATUS_BUSY)
                {
                    SetDevInfoAll((int)SetPrinterInfo.BUSY);
                    FormatCurrentJob();
                    // The status call just stopped the timer, so it is enabled again to keep
                    // polling while the printer is busy.
                    tmrMain.Enabled = true;
                    _bOK = true;
                    return;
                }
                else
                {
                    SetDevInfoAll((int)SetPrinterInfo.IDLE);
                    nCheckRet = CheckSystemInfo();
                    if (nCheckRet == 2)
                    {
                        nCheckRet = RemoveMaterial();
                        if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                        {
                            SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                            EnableAllItems(true);
                        }
                        else if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_EXCEPTION)
                        {
                            SetDevInfoAll((int)SetPrinterInfo.BUSY);
                            SetDevInfo_State("系统错误");
                            EnableAllItems(true);
                        }
                        else
                        {
                            // Removal worked, so polling moves to the third stage until the
                            // printer is idle.
                            _nTimerID = (int)eTimerType.TIMER_OTHER;
                            tmrMain.Enabled = true;
                            _bOK = true;
                            return;
                        }
                    }
                    else if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                    {
                        SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                        EnableAllItems(true);
                    }
                    else
                    {
                        // Any other result, including the 0 that follows reported faults, only
                        // re-enables the panel; the timer never closes the dialog.
                        EnableAllItems(true);
                    }
                }
                _bOK = true;
            }
            else if (_nTimerID == (int)eTimerType.TIMER_OTHER && _bOK == true)
            {
                _bOK = false;
                int nCheckRet = 0;

                // While the printer is busy only the state text changes. Once it is idle, control
                // goes back to the check stage without stopping the timer.
                nCheckRet = IsStandBy();
                if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                {
                    SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                    EnableAllItems(true);
                }
                else if (nCheckRet == (int)ePrinterStatus.STATUS_BUSY)
                {
                    FormatCurrentJob();
                }
                else
                {
                    FormatCurrentJob();
                    _nTimerID = (int)eTimerType.TIMER_CHECK;
                }
                _bOK = true;
            }

        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Refresh enumerates the devices again and reopens the first one. On success it shows
            // idle text without asking the printer for its status.
            Application.DoEvents();
            EnumerateDevs();
            if (GetDevName() == true)
            {
                SetDevInfoAll((int)SetPrinterInfo.IDLE);
            }
            else
            {
                SetDevInfoAll((int)SetPrinterInfo.NO_DEV);
            }
        }
        private void btnPageSetup_Click(object sender, EventArgs e)
        {
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            Application.DoEvents();
            // The page list is built first, and an invalid range stops here with the panel still
            // enabled.
            if (MakePageIndexs() == false)
                return;

            // The panel is disabled during the device checks, which block the UI thread and pump
            // messages.
            EnableAllItems(false);

            if (GetDevName() == false)
            {
                SetDevInfoAll((int)SetPrinterInfo.NO_DEV);
                EnableAllItems(true);
                return;
            }

            int nCheckRet = 0;

            nCheckRet = IsStandBy();
            if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
            {
                SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                EnableAllItems(true);
                return;
            }
            else if (nCheckRet == (int)ePrinterStatus.STATUS_BUSY)
            {
                // When the printer is busy, the timer takes over in the third stage and the panel
                // stays disabled until a later stage enables it.
                SetDevInfoAll((int)SetPrinterInfo.BUSY);
                FormatCurrentJob();
                tmrMain.Enabled = true;
                _nTimerID = (int)eTimerType.TIMER_OTHER;
                return;
            }
            else
            {
                SetDevInfoAll((int)SetPrinterInfo.IDLE);

                // The version is kept for the density cap applied when the dialog is accepted.
                _nSystemVersion = GetSystemVersion();
                if (_nSystemVersion == (int)USBFunRet.XPANEL_FUNC_ERROR)
                {
                    SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                    EnableAllItems(true);
                    return;
                   
                }

                nCheckRet = CheckSystemInfo();
                // A result of 2 triggers material removal, and success there hands over to the
                // timer instead of closing the dialog.
                if (nCheckRet == 2)
                {
                    nCheckRet = RemoveMaterial();
                    if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                    {
                        SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                        EnableAllItems(true);
                        return;
                    }
                    else if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_EXCEPTION)
                    {
                        SetDevInfoAll((int)SetPrinterInfo.BUSY);
                        SetDevInfo_State("系统错误");
                        EnableAllItems(true);
                        return;
                    }
                    else
                    {
                        _nTimerID = (int)eTimerType.TIMER_OTHER;
                        tmrMain.Enabled = true;
                        return;
                    }
                }
                else if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_ERROR)
                {
                    SetDevInfoAll((int)SetPrinterInfo.OPEN_DEV_ERR);
                    EnableAllItems(true);
                    return;
                }
                else if (nCheckRet == (int)USBFunRet.XPANEL_FUNC_SUCCEED)
                {
                    // Only the success code closes the dialog: DialogResult becomes OK, the
                    // working copy is cloned into the public settings, and a density of 5 becomes
                    // 4 when the version byte is 17 or less.
                    EnableAllItems(true);
                    DialogResult = DialogResult.OK;
                    _ptSetup = _ptTmp.Clone();

                    // 如果驱动版本小于17，将浓度5更正为浓度4
                    if (_nSystemVersion <= 17 && _ptSetup.Deepness == 5 )
                    {
                        _ptSetup.Deepness = 4;
                    }

                    // Close raises FormClosed, which releases the device handle.
                    Close();
                }
                else
                    EnableAllItems(true);
            }
        }
        /// <summary>
        /// Switches mode and then reads the version. Returns 0 when byte 7 is below 0x11 (17), 1
        /// otherwise, and the error code if either command fails.
        /// </summary>
        private int IsValidVersion()
        {
            if (SendCmd((byte)USBCommand.CHG_EEPROM_MODE) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            Thread.Sleep(30);
            if (SendCmd((byte)USBCommand.GET_SYSTEM_VERSION) == false)
                return (int)USBFunRet.XPANEL_FUNC_ERROR;
            else if (_btAnswer[7] < 0x11)
                // Version less than 17
                return 0;
            return 1;
        }
        /// <summary>
        /// However the dialog ends, polling stops and the handle is closed and reset to -1.
        /// </summary>
        private void frmPtSetup_FormClosed(object sender, FormClosedEventArgs e)
        {
            tmrMain.Enabled = false;
            UsbCtrlFunc.CloseHandle(_lpDevHandle);
            _lpDevHandle = new IntPtr(-1);
        }
        #endregion

    }
}
