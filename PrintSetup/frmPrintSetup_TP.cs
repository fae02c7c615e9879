/*
 * Collects print settings for a USB printer in a modal dialog and checks the printer's state
 * before accepting them. Load clones the caller's PTDatas into a working copy and applies the
 * language text. Init then fills the controls and runs a device refresh, which enumerates matching
 * devices and opens the first one. Control handlers write only into the working copy. On OK, the
 * code builds the 0-based page list from the range text, reopens the device and asks whether a job
 * is running; when the printer is idle, it sends the status request that yields DPI and fault
 * flags, and copies the working settings back only when no fault is found. The device handle, the
 * 8-byte reply buffer and the two decoded status registers are shared by every USB helper, so each
 * reply has to be read before the next request is sent.
 */
namespace PrintSetup
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using PageSetup;
    using SP_Editor;

    /// <summary>
    /// Modal dialog whose result is DialogResult.OK only after btnOK_Click passes both the range
    /// check and the printer check. btnCancel carries DialogResult.Cancel and closes the form
    /// without copying _ptTmp back. Every device request here is made from a UI event handler or
    /// the WinForms timer, so it runs on the UI thread. The window stays responsive during the
    /// waits only through the Application.DoEvents calls inside them.
    /// </summary>
    public class frmPrintSetup_TP : Form
    {
        /// <summary>
        /// Drawn as a 1-pixel-high sunken line that separates the settings groups from the OK and
        /// Cancel buttons.
        /// </summary>
        private Label label10;
        private GroupBox groupBox1;
        private Label lblPrinterOther;
        private Label label6;
        private Label lblPrinterType;
        private Label lable13;
        private Label lblPrinterState;
        private Label label2;
        private Label lblPrinterName;
        private Label label1;
        private Button btnRefresh;
        /// <summary>
        /// No Interval is set, so it ticks at the WinForms default of 100 ms. In this class it is
        /// switched on only when a job is found running, and every SetDevInfoAll call switches it
        /// off again.
        /// </summary>
        private System.Windows.Forms.Timer tmrMain;
        /// <summary>
        /// Holds the two pictures shown by lblOBO, loaded from the form's resources. Index 0 is
        /// shown while one-by-one is off and index 1 while it is on.
        /// </summary>
        private ImageList imageList1;
        private Button btnOK;
        private RadioButton rdoPart;
        private GroupBox groupBox2;
        /// <summary>
        /// Enabled only while "range" is selected. When OK is clicked, its text is checked by
        /// CheckString and parsed by FormatStringToNum.
        /// </summary>
        private TextBox tbxRange;
        private Label label3;
        private RadioButton rdoCurentPage;
        private RadioButton rdoAll;
        /// <summary>
        /// Used only as a picture holder: its ImageIndex follows cbxOneByOne through imageList1.
        /// </summary>
        private Label lblOBO;
        private GroupBox groupBox3;
        private CheckBox cbxOneByOne;
        private Button btnCancel;
        private Label label8;
        private Label label9;
        /// <summary>
        /// Lists "1" to "7", so the selected index plus 1 is the Deepness value.
        /// </summary>
        private ComboBox cmbDeepness;
        /// <summary>
        /// The handlers cast the selected index straight to PrintTurns, and Init selects
        /// (int)PrintTurns.None, so the item order here and in SetLan has to follow that enum.
        /// </summary>
        private ComboBox cmbTurn;
        private GroupBox groupBox4;
        private GroupBox gbxOption;
        private Label label5;
        /// <summary>
        /// The selected index is stored as HalfCut, which becomes the low byte of the 0x18 status
        /// request.
        /// </summary>
        private ComboBox cmbHalfCut;
        private RadioButton rb_repeatfirst;
        private RadioButton rb_sequencefirst;
        /// <summary>
        /// Limited to 1..1000 in the designer. Its value is read into Copy only after the page list
        /// has been built.
        /// </summary>
        private NumericUpDown nudCopy;
        private Label lblcopy;
        /// <summary>
        /// Vertical counterpart of nudHOffset, with the same -48..48 range and the same gated
        /// handler.
        /// </summary>
        private NumericUpDown nudVOffset;
        private Label lblVOffset;
        private Label lblHOffset;
        private NumericUpDown nudHOffset;
        /// <summary>
        /// Cleared at the end of Load. The handlers for the range buttons, deepness, turn, cut and
        /// offsets, and the range box's LostFocus handler, check it; the one-by-one and priority
        /// handlers do not.
        /// </summary>
        private bool _bInitializing = true;
        /// <summary>
        /// Starts at 0. btnOK_Click sets it to 1 before starting the timer, and tmrMain_Tick moves
        /// it between steps afterwards.
        /// </summary>
        private int _nTimerID = 0;
        /// <summary>
        /// Replaced by a clone of _ptSetup at Load, so the instance created here is not the one the
        /// handlers edit.
        /// </summary>
        private PTDatas _ptTmp = new PTDatas();
        /// <summary>
        /// Public, and also exposed through PrintSetup. Besides the clone stored on a successful
        /// OK, Init writes Turn and HalfCut into it directly, and every status query writes DPI and
        /// Page_Scale into it.
        /// </summary>
        public PTDatas _ptSetup = new PTDatas();
        /// <summary>
        /// -1 marks "no open device". Every path that closes the handle resets it to this value.
        /// </summary>
        private IntPtr _lpDevHandle = (IntPtr)(-1);
        /// <summary>
        /// This is a shared reply buffer that every SendCmd overwrites, so read it right after the
        /// request it belongs to.
        /// </summary>
        private byte[] _btAnswer = new byte[8];
        /// <summary>
        /// Rebuilt on each CheckSystemInfo call. A nonempty list makes that method return 0, and
        /// ShowErrorMsg prints what it holds.
        /// </summary>
        private ArrayList _aErrorMsgList = new ArrayList();
        /// <summary>
        /// Its MaterialType and PageSize decide the width index sent to the printer, which reply
        /// byte gives the DPI, and the remark text.
        /// </summary>
        private PageSetupInfo _pgSetup = new PageSetupInfo();
        /// <summary>
        /// Upper bound for every page index. "All" adds the indexes from 0 up to this value minus
        /// 1.
        /// </summary>
        private int _nPageCount = 0;
        /// <summary>
        /// 0-based page used by "current page". MakePageIndexs hands it to the parser as a 1-based
        /// number.
        /// </summary>
        private int _nCurrentPage = 0;
        /// <summary>
        /// Filled in callback order by EnumerateDevs, and only element 0 is ever opened.
        /// </summary>
        private List<DevInfo> _devList = new List<DevInfo>();
        /// <summary>
        /// Cleared at the start of each MakePageIndexs, filled by the AddPageIndex overloads and
        /// then assigned to _ptTmp.PageIndexs.
        /// </summary>
        private ArrayList _aPageIndexs = new ArrayList();
        /// <summary>
        /// True when no tick is working. tmrMain_Tick sets it false while it works and back to true
        /// on every way out, including the early return.
        /// </summary>
        private bool _bOK = true;
        /// <summary>
        /// Read for CoverOpen, HeadPush, MatIn and Prting. It holds whatever the last successful
        /// SendCmd decoded.
        /// </summary>
        private SystemState_REG _ssState;
        /// <summary>
        /// Read for Ok, RibRdErr, RibEnd, LabRdErr and LabEnd. It is updated by the same SendCmd as
        /// _ssState.
        /// </summary>
        private MSTA_REG _msState;
        /// <summary>
        /// Only Chinese and English have text. With any other value, SetLan, SetDevInfoAll and
        /// FormatCurrentJob set nothing and ShowErrorMsg shows nothing, so the designer's text
        /// stays.
        /// </summary>
        private LanguageDef _ldLanguage = LanguageDef.Chinese;
        /// <summary>
        /// Owns tmrMain and imageList1, which are created with it and released in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Builds the controls only; no settings are read and no device is touched until Load.
        /// </summary>
        public frmPrintSetup_TP()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// _ptTmp is a working copy. Edits go there and reach _ptSetup only when OK succeeds.
        /// _bInitializing stays true until Init returns, so handlers fired while Init fills the
        /// controls don't write back into _ptTmp.
        /// </summary>
        private void frmPrintSetup_LP_Load(object sender, EventArgs e)
        {
            // Gives OK the default-button appearance. The form's AcceptButton is not set in
            // InitializeComponent.
            this.btnOK.NotifyDefault(true);
            // The clone is taken before Init, so Init's writes to Turn and HalfCut land in both
            // the clone and _ptSetup.
            this._ptTmp = this._ptSetup.Clone();
            // SetLan clears and refills the turn and cut lists, so it has to run before Init. If
            // it ran after, that Clear would drop the indexes Init selects.
            this.SetLan();
            this.Init();
            this._bInitializing = false;
        }
        /// <summary>
        /// Sets every caption for the chosen language. Both languages rebuild the two lists with
        /// their entries in the same order, because only the selected index is stored.
        /// </summary>
        private void SetLan()
        {
            if (this._ldLanguage == LanguageDef.Chinese)
            {
                this.groupBox1.Text = "打印机";
                this.label6.Text = "备注：";
                this.lable13.Text = "类型：";
                this.label2.Text = "状态：";
                this.label1.Text = "名称：";
                this.btnRefresh.Text = "刷新";
                this.btnOK.Text = "确定";
                this.rdoPart.Text = "页码范围：";
                this.groupBox2.Text = "页码范围";
                this.label3.Text = "请键入页码或用逗号分割的页码范围(例如：1,3,5-12)。";
                this.rdoCurentPage.Text = "当前页";
                this.rdoAll.Text = "全部";
                this.groupBox3.Text = "副本";
                this.cbxOneByOne.Text = "逐份打印";
                this.btnCancel.Text = "取消";
                this.label8.Text = "浓度：";
                this.label9.Text = "翻转：";
                this.cmbTurn.Items.Clear();
                this.cmbTurn.Items.AddRange(new object[] { "无", "水平翻转", "垂直翻转", "水平加垂直翻转" });
                this.groupBox4.Text = "高级";
                this.gbxOption.Text = "选项";
                this.cmbHalfCut.Items.Clear();
                this.cmbHalfCut.Items.AddRange(new object[] { "全无", "半切", "划分隔线" });
                this.label5.Text = "半切：";
                this.Text = "打印";
                this.rb_sequencefirst.Text = "序号优先";
                this.rb_repeatfirst.Text = "重复优先";
                this.lblcopy.Text = "份数";
                this.lblHOffset.Text = "水平偏移:";
                this.lblVOffset.Text = "垂直偏移:";
            }
            else if (this._ldLanguage == LanguageDef.English)
            {
                this.groupBox1.Text = "Printer";
                this.label6.Text = "Remark:";
                this.lable13.Text = "  Type:";
                this.label2.Text = " State:";
                this.label1.Text = "  Name:";
                this.btnRefresh.Text = "Refresh";
                this.btnOK.Text = "OK";
                this.rdoPart.Text = "Range:";
                this.groupBox2.Text = "Range";
                this.label3.Text = "Please type the page number or comma separated page range(e.g.:1,3,5-12).";
                this.rdoCurentPage.Text = "Current Segment";
                this.rdoAll.Text = "All";
                this.groupBox3.Text = "Priority setting";
                this.cbxOneByOne.Text = "One by one";
                this.btnCancel.Text = "Cancel";
                this.label8.Text = "Density:";
                this.label9.Text = "Turn:";
                this.cmbTurn.Items.Clear();
                this.cmbTurn.Items.AddRange(new object[] { "None", "Horizontal", "Vertical", "Horizontal and Vertical" });
                this.groupBox4.Text = "Advanced";
                this.gbxOption.Text = "Option";
                this.cmbHalfCut.Items.Clear();
                this.cmbHalfCut.Items.AddRange(new object[] { "Normal", "Half Cut", "Solid Line" });
                this.label5.Text = "Set Cut:";
                this.Text = "Print";
                this.rb_sequencefirst.Text = "Sequence Priority";
                this.rb_repeatfirst.Text = "Repeat Priority";
                this.lblcopy.Text = "Copies";
                this.lblHOffset.Text = "H-offset:";
                this.lblVOffset.Text = "V-offset:";
            }
        }

        /// <summary>
        /// Refills _devList through EnumDevCallBack, which is called once per device found.
        /// </summary>
        private void EnumerateDevs()
        {
            // The list may be the object passed in through DevList, and it is cleared in place.
            this._devList.Clear();
            UsbCtrlFunc.EnumrateTpDevs(new UsbCtrlFunc.EnumDevCallBack(this.EnumDevCallBack));
        }

        /// <summary>
        /// Called by UsbCtrlFunc for each device path. Kept devices are appended in call order, so
        /// the first matching device reported is the one GetDevName opens.
        /// </summary>
        private void EnumDevCallBack(string devPath)
        {
            // A DevInfo is built from every path, and the model check below reads its DevName.
            DevInfo item = new DevInfo(devPath);
            // Only these two models are kept, and any other device found is ignored.
            if ((item.DevName == "Vellevia TP80") || (item.DevName == "Vellevia TP76i"))
            {
                this._devList.Add(item);
            }
        }

        /// <summary>
        /// Indexes outside 0..nPageCount-1 are dropped silently, so an out-of-range page never
        /// reaches the job.
        /// </summary>
        private void AddPageIndex(int nIndex, int nPageCount)
        {
            if ((nIndex < nPageCount) && (nIndex >= 0))
            {
                // Duplicates are kept, so "2,2" adds index 1 twice.
                this._aPageIndexs.Add(nIndex);
            }
        }

        /// <summary>
        /// Adds a 0-based range in the order given, so "12-5" prints from page 12 down to page 5.
        /// Any part past the last page is clamped, and a range lying wholly past it adds nothing.
        /// Example with 8 pages and the 0-based range 3 to 11: pages 3 through 7 are added.
        /// </summary>
        private void AddPageIndex(int nStartIndex, int nEndIndex, int nPageCount)
        {
            if (nStartIndex <= nEndIndex)
            {
                if (nStartIndex >= nPageCount)
                {
                    return;
                }
                if (nEndIndex >= nPageCount)
                {
                    nEndIndex = nPageCount - 1;
                }
                // Each index still passes through the single-page overload, which drops negative
                // values. Example: "0-3" parses to the range -1 to 2, so only 0, 1 and 2 are
                // added.
                for (int i = nStartIndex; i <= nEndIndex; i++)
                {
                    this.AddPageIndex(i, nPageCount);
                }
            }
            else
            {
                // In a descending range nEndIndex is the lower bound, so it decides whether
                // anything is left to add.
                if (nEndIndex >= nPageCount)
                {
                    return;
                }
                if (nStartIndex >= nPageCount)
                {
                    nStartIndex = nPageCount - 1;
                }
                // Example with 8 pages and the 0-based range 11 down to 4: the start is clamped to
                // 7, and 7, 6, 5 and 4 are added in that order.
                for (int i = nStartIndex; i >= nEndIndex; i--)
                {
                    this.AddPageIndex(i, nPageCount);
                }
            }
        }
        /// <summary>
        /// tbxRange is switched only when "range" is selected, so re-enabling never unlocks it in
        /// the other modes. btnCancel is never disabled, so the dialog can be left at any time.
        /// </summary>
        private void EnableAllItems(bool bEnabled)
        {
            this.rdoAll.Enabled = bEnabled;
            this.rdoCurentPage.Enabled = bEnabled;
            this.rdoPart.Enabled = bEnabled;
            if (this.rdoPart.Checked)
            {
                this.tbxRange.Enabled = bEnabled;
            }
            this.cbxOneByOne.Enabled = bEnabled;
            this.rb_sequencefirst.Enabled = bEnabled;
            this.rb_repeatfirst.Enabled = bEnabled;
            this.cmbDeepness.Enabled = bEnabled;
            this.cmbTurn.Enabled = bEnabled;
            // Disabling the group box also disables the cut box and both offset boxes inside it,
            // while their own Enabled values stay unchanged.
            this.gbxOption.Enabled = bEnabled;
            this.btnRefresh.Enabled = bEnabled;
            // With OK disabled, a click delivered while the status polls pump messages through
            // Application.DoEvents cannot start a second check.
            this.btnOK.Enabled = bEnabled;
            if (bEnabled)
            {
                // Focus returns to OK after a failed check, so the keyboard acts on OK again.
                this.btnOK.Focus();
            }
        }
        /// <summary>
        /// This is only a shallow syntax check. It rejects empty text, a leading or trailing comma,
        /// ",," and "--". Digits, spaces and chains like "1-2-3" are left to FormatStringToNum.
        /// </summary>
        private bool CheckString(string strCheck)
        {
            if (strCheck.Length == 0)
            {
                return false;
            }
            // A leading comma is refused, but a leading hyphen is not. So "-5" passes and means
            // pages 1 to 5.
            char ch = strCheck[0];
            if (ch == ',')
            {
                return false;
            }
            ch = strCheck[strCheck.Length - 1];
            if (ch == ',')
            {
                return false;
            }
            // The loop stops one place short so that strCheck[i + 1] stays in range; a trailing
            // comma was already refused above.
            for (int i = 0; i < (strCheck.Length - 1); i++)
            {
                ch = strCheck[i];
                if (ch == ',')
                {
                    ch = strCheck[i + 1];
                    if (ch == ',')
                    {
                        return false;
                    }
                    // After a comma, only a second comma is refused, so "1,-3" passes and reaches
                    // the parser.
                    continue;
                }
                if (ch == '-')
                {
                    ch = strCheck[i + 1];
                    if (ch == '-')
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Turns 1-based range text into 0-based indexes in _aPageIndexs. nLastStart is the
        /// position of the last comma and nLastEnd the position of the last hyphen. A token ends a
        /// range only when its digits exactly fill the gap since the last hyphen. Example with 10
        /// pages: "1,3,5-12" adds 0 and 2, then 4 through 9, because the range end is clamped to
        /// the last page.
        /// </summary>
        private void FormatStringToNum(string strInput, int nPageCount)
        {
            string str = "";
            int nIndexStart = 0;
            int nIndex = 0;
            // Starting at -1 makes the gap tests treat the text as if a comma stood just before
            // it. Example: in "5-7" the hyphen at position 1 gives (1 - 1) - (-1) = 1, the length
            // of "5", so 5 starts a range.
            int nLastStart = -1;
            int nLastEnd = -1;
            for (int i = 0; i < strInput.Length; i++)
            {
                char ch = strInput[i];
                if (char.IsNumber(ch))
                {
                    // Digits pile up in str until a comma or hyphen uses them and clears str.
                    str = str + strInput[i].ToString();
                }
                else if (ch == ',')
                {
                    nLastStart = i;
                    // The gap test tells a range end from a lone page after an earlier range. In
                    // "5-7,9," the second comma is three places past the hyphen, but "9" has only
                    // one digit, so 9 is taken as a single page.
                    if ((((nLastStart - 1) - nLastEnd) == str.Length) && (nLastEnd != -1))
                    {
                        if (str.Length == 0)
                        {
                            // An empty range end, as in "5-,", means up to the last page.
                            nIndex = nPageCount - 1;
                        }
                        else
                        {
                            // Subtracting 1 turns the typed 1-based page number into an index, so
                            // "12" gives 11.
                            nIndex = Convert.ToInt32(str) - 1;
                        }
                        // With an empty end, the range is added only when the start is not above
                        // the page count. A typed end always goes on, and AddPageIndex clamps it
                        // or drops it.
                        if ((nIndexStart <= nPageCount) || (str.Length != 0))
                        {
                            this.AddPageIndex(nIndexStart, nIndex, this._nPageCount);
                        }
                    }
                    else
                    {
                        // Example "1,3": at the comma nLastEnd is still -1, so "1" counts as a
                        // single page and index 0 is added.
                        this.AddPageIndex(Convert.ToInt32(str) - 1, this._nPageCount);
                    }
                    str = "";
                }
                else if (ch == '-')
                {
                    nLastEnd = i;
                    // The hyphen starts a range only when the digits before it directly follow the
                    // previous comma. An empty start, as in "-5", begins at the first page.
                    if (((nLastEnd - 1) - nLastStart) == str.Length)
                    {
                        if (str.Length == 0)
                        {
                            nIndexStart = 0;
                        }
                        else
                        {
                            nIndexStart = Convert.ToInt32(str) - 1;
                        }
                    }
                    // When the gap test fails, nIndexStart keeps its earlier value. Example
                    // "1-2-3": the first hyphen sets the start to 0 and the second fails the test.
                    // The tail 3 then ends the range, so indexes 0 to 2 are added, as for "1-3".
                    str = "";
                }
            }
            // The trailing token is handled after the loop because no separator follows it. A lone
            // "3" ends up here with nLastStart still at -1.
            if ((nLastStart + 1) + str.Length == strInput.Length)
            {
                this.AddPageIndex(Convert.ToInt32(str) - 1, this._nPageCount);
            }
            else if ((nLastEnd + 1) + str.Length == strInput.Length)
            {
                if (str.Length == 0)
                {
                    nIndex = this._nPageCount - 1;
                }
                else
                {
                    nIndex = Convert.ToInt32(str) - 1;
                }
                if ((nIndexStart <= nPageCount) || (str.Length != 0))
                {
                    this.AddPageIndex(nIndexStart, nIndex, this._nPageCount);
                }
            }
        }

        /// <summary>
        /// Puts every control into its opening state, keeps _ptTmp in step with it, and ends with a
        /// device refresh. It runs while _bInitializing is true, so most control handlers ignore
        /// the values it sets.
        /// </summary>
        private void Init()
        {
            this.tbxRange.Text = "";
            this.tbxRange.Enabled = false;
            this.rdoAll.Checked = true;
            // The radio handler ignores this Checked change while initializing, so PrintAll is set
            // by hand to match.
            this._ptTmp.PrintAll = true;
            this.tbxRange.LostFocus += new EventHandler(this.tbxRange_LostFocus);
            this.tbxRange.Enabled = false;
            // One-by-one always starts off, whatever the caller passed. The checkbox, checked in
            // the designer, is cleared to match a few steps below.
            this._ptTmp.OneByOne = false;
            // Read from the caller's object through PrintSetup, not from the clone. When false,
            // both priority buttons keep their disabled designer state, and StaticSequenceRepeat
            // keeps its previous value.
            if (this.PrintSetup._nEnableSequenceRepeat)
            {
                this.rb_sequencefirst.Enabled = true;
                this.rb_repeatfirst.Enabled = true;
                this.rb_sequencefirst.Checked = true;
                StaticSequenceRepeat = true;
            }
            // cbxOneByOne_CheckedChanged is not gated by _bInitializing, so it runs here too. It
            // only writes back the value just set.
            this.cbxOneByOne.Checked = this._ptTmp.OneByOne;
            // Deepness must be 1 to 7, because the list holds "1" to "7" at indexes 0 to 6. Any
            // other value makes SelectedIndex throw.
            this.cmbDeepness.SelectedIndex = this._ptTmp.Deepness - 1;
            // Flip is reset to none in both the working copy and the caller's object each time the
            // dialog opens.
            this._ptTmp.Turn = PrintTurns.None;
            this.cmbTurn.SelectedIndex = (int)this._ptTmp.Turn;
            this._ptSetup.Turn = PrintTurns.None;
            // The cut mode is reset to index 1 each time the dialog opens, whatever the caller
            // passed in.
            this._ptSetup.HalfCut = 1;
            this.cmbHalfCut.SelectedIndex = this._ptSetup.HalfCut;
            this._ptTmp.HalfCut = 1;
            this._ptTmp.HOffset = _ptSetup.HOffset;
            // Offsets must lie within -48..48, the range of the spin boxes, or assigning Value
            // throws.
            this.nudHOffset.Value = this._ptTmp.HOffset;
            this._ptTmp.VOffset = _ptSetup.VOffset;
            this.nudVOffset.Value = this._ptTmp.VOffset;
            // Finds and opens the printer so the status labels are filled before the user sees the
            // dialog.
            this.btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Fills the name, state, type and remark labels for one code: -1 searching, 0 no device, 1
        /// system error, 2 printing and 3 ready. Any other code, or a language other than the two
        /// handled, only stops the timer.
        /// </summary>
        private void SetDevInfoAll(int nSwitch)
        {
            // Every status update stops the timer. Callers that want polling to continue must
            // re-enable it.
            this.tmrMain.Enabled = false;
            if (this._ldLanguage == LanguageDef.Chinese)
            {
                switch (nSwitch)
                {
                    case -1:
                        this.lblPrinterName.Text = "正在查找设备……";
                        this.lblPrinterState.Text = "未知";
                        this.lblPrinterType.Text = "未知";
                        this.lblPrinterOther.Text = "未知";
                        return;

                    case 0:
                        this.lblPrinterName.Text = "无可用设备！";
                        this.lblPrinterState.Text = "未知";
                        this.lblPrinterType.Text = "未知";
                        this.lblPrinterOther.Text = "请检查设备电源是否打开、USB连线是否正确连接、驱动是否被正确安装！";
                        return;

                    case 1:
                        this.lblPrinterName.Text = "硕方TP系列线号打印机";
                        this.lblPrinterState.Text = "系统错误";
                        this.lblPrinterType.Text = "USB";
                        this.lblPrinterOther.Text = "请检查USB连线是否正确连接，并重启打印机！";
                        return;

                    // Case 2 leaves the state label alone, because FormatCurrentJob fills it in.
                    case 2:
                        this.lblPrinterName.Text = "硕方TP系列线号打印机";
                        this.lblPrinterType.Text = "USB";
                        this.lblPrinterOther.Text = "当前设置：" + this._pgSetup.PageSize.GetFullName();
                        return;

                    case 3:
                        this.lblPrinterName.Text = "硕方TP系列线号打印机";
                        this.lblPrinterState.Text = "正常";
                        this.lblPrinterType.Text = "USB";
                        this.lblPrinterOther.Text = "当前设置：" + this._pgSetup.PageSize.GetFullName();
                        return;
                }
            }
            else if (this._ldLanguage == LanguageDef.English)
            {
                switch (nSwitch)
                {
                    case -1:
                        this.lblPrinterName.Text = "Finding devices... ...";
                        this.lblPrinterState.Text = "Unknow";
                        this.lblPrinterType.Text = "Unknow";
                        this.lblPrinterOther.Text = "Unknow";
                        return;

                    case 0:
                        this.lblPrinterName.Text = "No device available";
                        this.lblPrinterState.Text = "Unknow";
                        this.lblPrinterType.Text = "Unknow";
                        this.lblPrinterOther.Text = "Please check the device power, USB cable and driver!";
                        return;

                    case 1:
                        this.lblPrinterName.Text = "Vellevia TP series tube printer";
                        this.lblPrinterState.Text = "System error";
                        this.lblPrinterType.Text = "USB";
                        this.lblPrinterOther.Text = "Please check the USB cable, and restart the printer!";
                        return;

                    case 2:
                        this.lblPrinterName.Text = "Vellevia TP series tube printer";
                        this.lblPrinterType.Text = "USB";
                        // The English cases leave the remark blank where the Chinese ones show the
                        // page size's full name.
                        this.lblPrinterOther.Text = "";
                        return;

                    case 3:
                        this.lblPrinterName.Text = "Vellevia TP series tube printer";
                        this.lblPrinterState.Text = "OK";
                        this.lblPrinterType.Text = "USB";
                        this.lblPrinterOther.Text = "";
                        return;
                }
            }
        }

        /// <summary>
        /// Changes only the state label. FormatCurrentJob and OK's fault path use it.
        /// </summary>
        private void SetDevInfo_State(string str)
        {
            this.lblPrinterState.Text = str;
        }

        /// <summary>
        /// Always closes the current handle first, then opens only the first listed device. If
        /// opening fails, it resets that device, waits 100 ms and tries once more. Returns false
        /// when the list is empty.
        /// </summary>
        private bool GetDevName()
        {
            if (!this._lpDevHandle.Equals((IntPtr)(-1)))
            {
                UsbCtrlFunc.CloseHandle(this._lpDevHandle);
                this._lpDevHandle = (IntPtr)(-1);
            }
            // With an empty list the handle stays at -1, and callers show the "no device" text.
            if (this._devList.Count == 0)
            {
                return false;
            }
            this._lpDevHandle = UsbCtrlFunc.OpenByPath(this._devList[0].DevPath);
            if (!this._lpDevHandle.Equals((IntPtr)(-1)))
            {
                return true;
            }
            // Any result other than 1 from ResetDev ends the attempt without a second open.
            if (UsbCtrlFunc.ResetDev(this._devList[0].DevID) != 1)
            {
                return false;
            }
            Thread.Sleep(100);
            this._lpDevHandle = UsbCtrlFunc.OpenByPath(this._devList[0].DevPath);
            if (!this._lpDevHandle.Equals((IntPtr)(-1)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns byte 7 of the reply to command 0x21, or -1 when the request fails.
        /// </summary>
        private int GetSystemVersion()
        {
            if (!this.SendCmd(0x21))
            {
                return -1;
            }
            return this._btAnswer[7];
        }

        /// <summary>
        /// Sends with wValue 0; used for the 0x12, 0x13, 0x19 and 0x21 requests.
        /// </summary>
        private bool SendCmd(byte nCmd)
        {
            return this.SendCmd(nCmd, 0);
        }

        /// <summary>
        /// Sends a vendor request with a 500 ms timeout and reads the 8-byte reply into _btAnswer.
        /// On failure it resets the port. If the reset fails, it reopens the device and retries
        /// once; if the reset succeeds, it waits 3000 ms and retries once. A final failure closes
        /// the handle and sets it to -1, so the next GetDevName opens the device afresh.
        /// </summary>
        private bool SendCmd(byte wIndex, ushort wValue)
        {
            // Any negative result counts as a failed request.
            if (UsbCtrlFunc.VendorReq(this._lpDevHandle, wIndex, wValue, this._btAnswer, 500) < 0)
            {
                if (!UsbCtrlFunc.ResetPort(this._lpDevHandle))
                {
                    // GetDevName closes the current handle and opens _devList[0] again, so the
                    // retry goes to a fresh handle.
                    if (!this.GetDevName())
                    {
                        UsbCtrlFunc.CloseHandle(this._lpDevHandle);
                        this._lpDevHandle = (IntPtr)(-1);
                        return false;
                    }
                    if (UsbCtrlFunc.VendorReq(this._lpDevHandle, wIndex, wValue, this._btAnswer, 500) < 0)
                    {
                        UsbCtrlFunc.CloseHandle(this._lpDevHandle);
                        this._lpDevHandle = (IntPtr)(-1);
                        return false;
                    }
                }
                else
                {
                    Thread.Sleep(0xbb8);
                    if (UsbCtrlFunc.VendorReq(this._lpDevHandle, wIndex, wValue, this._btAnswer, 500) < 0)
                    {
                        UsbCtrlFunc.CloseHandle(this._lpDevHandle);
                        this._lpDevHandle = (IntPtr)(-1);
                        return false;
                    }
                }
            }
            // Bytes 0-1 hold the system state, and the bytes from 2 onward hold the MSTA register.
            // A failed request leaves both fields with the previous reply's values.
            this._ssState = SystemState_REG.FromBytes(this._btAnswer, 0);
            this._msState = MSTA_REG.FromBytes(this._btAnswer, 2);
            return true;
        }

        /// <summary>
        /// Sends 0x19, then polls 0x12 every 100 ms while reply byte 6 is 0, up to ten times (about
        /// 1 s). Returns 1 once the byte is nonzero, and -1 on timeout or a failed request.
        /// </summary>
        private int CheckRibbon()
        {
            int nPolls = 0;
            if (!this.SendCmd(0x19))
            {
                return -1;
            }
            while ((nPolls < 10) && (this._btAnswer[6] == 0))
            {
                // Messages are pumped between polls, so the window can repaint during the wait of
                // about one second.
                Application.DoEvents();
                Thread.Sleep(100);
                if (!this.SendCmd(0x12))
                {
                    return -1;
                }
                nPolls++;
            }
            if (nPolls >= 10)
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Sends the width index and cut mode with request 0x18 and waits for the Ok flag. It then
        /// refreshes DPI and Page_Scale and turns the status bits into at most one message.
        /// </summary>
        private int CheckSystemInfo()
        {
            float num;
            // The high byte is the width index and the low byte the cut mode. Example: TP material
            // 9 wide with half cut 1 gives (2 << 8) + 1 = 0x0201.
            ushort wValue = (ushort)((this.WidthToIndex() << 8) + this._ptTmp.HalfCut);
            if (!this.SendCmd(0x18, wValue))
            {
                return -1;
            }
            // The loop polls up to five more times, 500 ms apart, for about 2.5 s. Work goes on
            // even if the printer is still not Ok, so the checks below read the last reply.
            int nPolls = 0;
            //循环检测当前打印机状态，直到系统报告正常或者超过5次循环
            while (!this._msState.Ok && (nPolls < 5))
            {
                Application.DoEvents();
                Thread.Sleep(500);
                if (!this.SendCmd(0x13))
                {
                    return -1;
                }
                nPolls++;
            }
            // DPI comes from a reply byte given in tenths, and which byte depends on the material.
            // Example: a byte of 80 gives DPI 8.0 and Page_Scale 2.0. Both _ptSetup and _ptTmp
            // receive the value, so it is kept even when the dialog is cancelled. Ink_S leaves
            // both unchanged.
            if (this._pgSetup.MaterialType == MaterialTypes.TP)
            {
                PTDatas datas1 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[6] / 10.0f;
                datas1.DPI = num;
                PTDatas datas2 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas2.Page_Scale = num;
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Ink_M)
            {
                PTDatas datas3 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[4] / 10.0f;
                datas3.DPI = num;
                PTDatas datas4 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas4.Page_Scale = num;
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Lecurit)
            {
                PTDatas datas5 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[7] / 10.0f;
                datas5.DPI = num;
                PTDatas datas6 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas6.Page_Scale = num;
            }
            // Only the first matching condition is reported because the checks form one else-if
            // chain. Their order is the order of priority.
            this._aErrorMsgList.Clear();
            GC.Collect();
            if (this._ldLanguage == LanguageDef.Chinese)
            {
                if (this._ssState.CoverOpen)
                {
                    this._aErrorMsgList.Add("　　上盖未盖好\r\n");
                }
                else if (this._ssState.HeadPush)
                {
                    this._aErrorMsgList.Add("　　设备忙\r\n");
                }
                else if (this._msState.RibRdErr)
                {
                    this._aErrorMsgList.Add("　　没检测到色带盒\r\n");
                }
                else if (this._msState.RibEnd)
                {
                    this._aErrorMsgList.Add("　　色带用完\r\n");
                }
                else if (this._msState.LabRdErr && (this._pgSetup.MaterialType == MaterialTypes.TP))
                {
                    this._aErrorMsgList.Add("　　没检测到贴纸盒\r\n");
                }
                else if (this._msState.LabEnd)
                {
                    this._aErrorMsgList.Add("　　贴纸用完\r\n");
                }
                else if (!this._ssState.MatIn)//未载入介质
                {
                    this._aErrorMsgList.Add("　　测不到打印材料\r\n");
                }
            }
            else if (this._ldLanguage == LanguageDef.English)
            {
                if (this._ssState.CoverOpen)
                {
                    this._aErrorMsgList.Add("    Cover is open \r\n");
                }
                else if (this._ssState.HeadPush)
                {
                    this._aErrorMsgList.Add("    System busy\r\n");
                }
                else if (this._msState.RibRdErr)
                {
                    this._aErrorMsgList.Add("    Read ribbon error \r\n");
                }
                else if (this._msState.RibEnd)
                {
                    this._aErrorMsgList.Add("    Ribbon use up\r\n");
                }
                else if (this._msState.LabRdErr && (this._pgSetup.MaterialType == MaterialTypes.TP))
                {
                    this._aErrorMsgList.Add("    Read label error\r\n");
                }
                else if (this._msState.LabEnd)
                {
                    this._aErrorMsgList.Add("    Label use up\r\n");
                }
                else if (!this._ssState.MatIn)//未载入介质
                {
                    this._aErrorMsgList.Add("    Please load media\r\n");
                }
            }
            // 0 means the printer answered but reported a problem, and 1 means it is ready. -1 is
            // returned earlier when a request fails.
            if (this._aErrorMsgList.Count > 0)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Maps the material and width to the printer's width index. TP and Ink_M widths are
        /// truncated, while Ink_S widths are rounded (4.6 gives 5, which is index 9). Lecurit is
        /// always 7. Any width not listed falls back to 1.
        /// </summary>
        private int WidthToIndex()
        {
            if (this._pgSetup.MaterialType == MaterialTypes.TP)
            {
                switch (((int)this._pgSetup.PageSize.Width))
                {
                    case 6:
                        return 1;

                    case 9:
                        return 2;

                    case 12:
                        return 3;
                }
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Ink_M)
            {
                switch (((int)this._pgSetup.PageSize.Width))
                {
                    case 5:
                        return 4;

                    case 7:
                        return 5;

                    case 9:
                        return 6;
                }
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Lecurit)
            {
                return 7;
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Ink_S)
            {
                // Adding 0.5 before truncating rounds a positive width to the nearest whole
                // number, so 3.6 gives 4 and index 8, and 8.7 gives 9 and index 10.
                switch ((int)(this._pgSetup.PageSize.Width + 0.5f))
                {
                    case 4:
                        return 8;
                    case 5:
                        return 9;
                    case 9:
                        return 10;
                    default:
                        break;
                }
            }
            return 1;
        }

        /// <summary>
        /// Runs the same status query as CheckSystemInfo and refreshes DPI and Page_Scale. Returns
        /// 1 when not printing, 0 while printing, and -1 when the printer does not answer.
        /// </summary>
        private int IsStandBy()
        {
            float num;
            ushort wValue = (ushort)((this.WidthToIndex() << 8) + this._ptTmp.HalfCut);
            if (!this.SendCmd(0x18, wValue))
            {
                return -1;
            }
            int nPolls = 0;
            // Same wait as in CheckSystemInfo, but the result ignores whether Ok was ever reached.
            // Only the Prting bit of the last reply decides it.
            while (!this._msState.Ok && (nPolls < 5))
            {
                Application.DoEvents();
                Thread.Sleep(500);
                if (!this.SendCmd(0x13))
                {
                    return -1;
                }
                nPolls++;
            }
            // DPI is refreshed here as well, so even a busy printer updates the scale in both
            // copies.
            if (this._pgSetup.MaterialType == MaterialTypes.TP)
            {
                PTDatas datas1 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[6] / 10.0f;
                datas1.DPI = num;
                PTDatas datas2 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas2.Page_Scale = num;
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Ink_M)
            {
                PTDatas datas3 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[4] / 10.0f;
                datas3.DPI = num;
                PTDatas datas4 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas4.Page_Scale = num;
            }
            else if (this._pgSetup.MaterialType == MaterialTypes.Lecurit)
            {
                PTDatas datas5 = this._ptTmp;
                this._ptSetup.DPI = num = this._btAnswer[7] / 10.0f;
                datas5.DPI = num;
                PTDatas datas6 = this._ptTmp;
                this._ptSetup.Page_Scale = num = this._ptTmp.DPI / 4f;
                datas6.Page_Scale = num;
            }
            if (!this._ssState.Prting)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Sets the state label from the Prting bit of the last decoded reply, so it relies on a
        /// successful request just before it.
        /// </summary>
        private void FormatCurrentJob()
        {
            if (this._ldLanguage == LanguageDef.Chinese)
            {
                if (this._ssState.Prting)
                {
                    this.SetDevInfo_State("打印中...");
                }
                else
                {
                    this.SetDevInfo_State("正常");
                }
            }
            else if (this._ldLanguage == LanguageDef.English)
            {
                if (this._ssState.Prting)
                {
                    this.SetDevInfo_State("Printing...");
                }
                else
                {
                    this.SetDevInfo_State("OK");
                }
            }
        }

        /// <summary>
        /// Joins the heading and every collected line into one text and shows it modally, owned by
        /// this form. The dialog waits until the message box is dismissed.
        /// </summary>
        private void ShowErrorMsg()
        {
            if (this._ldLanguage == LanguageDef.Chinese)
            {
                string text = "错误信息：                    \r\n";
                for (int i = 0; i < this._aErrorMsgList.Count; i++)
                {
                    text = text + ((string)this._aErrorMsgList[i]);
                }
                MessageBox.Show(this, text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else if (this._ldLanguage == LanguageDef.English)
            {
                string text = "Error information:            \r\n";
                for (int i = 0; i < this._aErrorMsgList.Count; i++)
                {
                    text = text + ((string)this._aErrorMsgList[i]);
                }
                MessageBox.Show(this, text, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Builds the 0-based page list for the job and stores the copy count. On an invalid range,
        /// or one that selects no page, it shows a message, puts the focus in the range box and
        /// returns false.
        /// </summary>
        private bool MakePageIndexs()
        {
            // The text is read before the empty-box test below can switch the mode to All.
            string strInput = this.tbxRange.Text;
            this._aPageIndexs.Clear();
            // An empty range box counts as "all pages".
            if ((strInput.Length == 0) && this.rdoPart.Checked)
            {
                // Checking rdoAll also runs RadioButton_CheckedChanged, which sets PrintAll and
                // clears the box. PrintAll is set here directly as well.
                this.rdoAll.Checked = true;
                this._ptTmp.PrintAll = true;
            }
            if (!this._ptTmp.PrintAll)
            {
                if (this.rdoPart.Checked)
                {
                    if (!this.CheckString(strInput))
                    {
                        if (this._ldLanguage == LanguageDef.Chinese)
                        {
                            MessageBox.Show(this, "打印范围无效。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else if (this._ldLanguage == LanguageDef.English)
                        {
                            MessageBox.Show(this, "Invalid range.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        this.tbxRange.Focus();
                        this.tbxRange.SelectAll();
                        return false;
                    }
                }
                else if (this.rdoCurentPage.Checked)
                {
                    // The current page goes through the same parser as typed text, which expects
                    // 1-based numbers, hence the +1.
                    strInput = Convert.ToString((int)(this._nCurrentPage + 1));
                }
                this.FormatStringToNum(strInput, this._nPageCount);
                if (this._aPageIndexs.Count == 0)
                {
                    if (this._ldLanguage == LanguageDef.Chinese)
                    {
                        MessageBox.Show(this, "打印范围无效。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else if (this._ldLanguage == LanguageDef.English)
                    {
                        MessageBox.Show(this, "Invalid range.", "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    this.tbxRange.Focus();
                    this.tbxRange.SelectAll();
                    return false;
                }
                this._ptTmp.PageIndexs = this._aPageIndexs;
            }
            else
            {
                // All pages are added in order from 0. With a page count of 0 the list stays empty
                // and the method still returns true.
                for (int i = 0; i < this._nPageCount; i++)
                {
                    this._aPageIndexs.Add(i);
                }
                this._ptTmp.PageIndexs = this._aPageIndexs;
            }
            // The copy count is stored only once the range is valid, so a refused range leaves
            // Copy unchanged.
            this._ptTmp.Copy = (int)this.nudCopy.Value;
            return true;
        }

        /// <summary>
        /// Leaving the range box empty switches back to all pages.
        /// </summary>
        private void tbxRange_LostFocus(object sender, EventArgs e)
        {
            if (!this._bInitializing && (this.tbxRange.Text.Length == 0))
            {
                // This fires RadioButton_CheckedChanged, which sets PrintAll and disables the box.
                this.rdoAll.Checked = true;
            }
        }

        /// <summary>
        /// Init calls this with a null sender and null arguments, which it does not read.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            // Lets pending messages, such as repaints, be handled before the device enumeration
            // starts.
            Application.DoEvents();
            this.EnumerateDevs();
            // "Ready" here means only that the first matching device could be opened; no status
            // request is sent.
            if (this.GetDevName())
            {
                this.SetDevInfoAll(3);
            }
            else
            {
                this.SetDevInfoAll(0);
            }
        }

        /// <summary>
        /// CheckedChanged also fires for the button losing the check. Only the button gaining it
        /// acts.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                RadioButton button = (RadioButton)sender;
                if ((button == this.rdoAll) && button.Checked)
                {
                    this._ptTmp.PrintAll = true;
                    this.tbxRange.Text = "";
                    this.tbxRange.Enabled = false;
                }
                else if ((button == this.rdoPart) && button.Checked)
                {
                    this._ptTmp.PrintAll = false;
                    this.tbxRange.Enabled = true;
                    // Focus moves into the box so a range can be typed at once. Leaving it empty
                    // switches back to All through tbxRange_LostFocus.
                    this.tbxRange.Focus();
                }
                else if ((button == this.rdoCurentPage) && button.Checked)
                {
                    this._ptTmp.PrintAll = false;
                    this.tbxRange.Text = "";
                    this.tbxRange.Enabled = false;
                }
            }
        }

        /// <summary>
        /// ImageIndex 0 and 1 are the two "one by one" pictures in imageList1.
        /// </summary>
        private void cbxOneByOne_CheckedChanged(object sender, EventArgs e)
        {
            this._ptTmp.OneByOne = this.cbxOneByOne.Checked;
            if (this.cbxOneByOne.Checked)
            {
                this.lblOBO.ImageIndex = 1;
            }
            else
            {
                this.lblOBO.ImageIndex = 0;
            }
        }

        /// <summary>
        /// This has the same body as cmbTurn_SelectedIndexChanged and checks the sender, so either
        /// handler works for both boxes. Deepness is the selected index plus 1.
        /// </summary>
        private void cmbDeepness_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                ComboBox box = (ComboBox)sender;
                if (box == this.cmbDeepness)
                {
                    // Index 0 gives Deepness 1 and index 6 gives 7, matching the seven list
                    // entries.
                    this._ptTmp.Deepness = box.SelectedIndex + 1;
                }
                if (box == this.cmbTurn)
                {
                    this._ptTmp.Turn = (PrintTurns)box.SelectedIndex;
                }
            }
        }

        /// <summary>
        /// Wired only to cmbTurn in the designer, and its body matches
        /// cmbDeepness_SelectedIndexChanged.
        /// </summary>
        private void cmbTurn_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                ComboBox box = (ComboBox)sender;
                if (box == this.cmbDeepness)
                {
                    this._ptTmp.Deepness = box.SelectedIndex + 1;
                }
                if (box == this.cmbTurn)
                {
                    this._ptTmp.Turn = (PrintTurns)box.SelectedIndex;
                }
            }
        }

        /// <summary>
        /// This is a timer-driven state machine. _nTimerID 0 opens the device, 1 checks standby and
        /// status, and 2 watches a running job until it ends. _bOK guards against re-entry, because
        /// the Application.DoEvents calls inside the status polls can let another Tick run before
        /// this one returns.
        /// </summary>
        private void tmrMain_Tick(object sender, EventArgs e)
        {
            int nResult;
            if ((this._nTimerID == 0) && this._bOK)
            {
                this._bOK = false;
                // On success the next tick goes to step 1. On failure the step stays 0, and
                // SetDevInfoAll has stopped the timer.
                if (this.GetDevName())
                {
                    this._nTimerID = 1;
                }
                else
                {
                    this.SetDevInfoAll(0);
                    this.EnableAllItems(true);
                }
                this._bOK = true;
            }
            else if ((this._nTimerID == 1) && this._bOK)
            {
                // Step 1 runs the standby check, and only when the printer is idle does it go on
                // to the full status query.
                this._bOK = false;
                nResult = this.IsStandBy();
                if (nResult == -1)
                {
                    this.SetDevInfoAll(1);
                    this.EnableAllItems(true);
                }
                else
                {
                    if (nResult == 0)
                    {
                        // Still printing: the step stays 1, so each later tick repeats the standby
                        // check until the job ends.
                        this.SetDevInfoAll(2);
                        this.FormatCurrentJob();
                        // SetDevInfoAll turned the timer off, so it is restarted here to keep
                        // watching the job.
                        this.tmrMain.Enabled = true;
                        this._bOK = true;
                        return;
                    }
                    // Idle: after the ready labels, the full status query runs, and every outcome
                    // re-enables the controls. The timer stays off because SetDevInfoAll stopped
                    // it.
                    this.SetDevInfoAll(3);
                    nResult = this.CheckSystemInfo();
                    if (nResult == -1)
                    {
                        this.SetDevInfoAll(1);
                        this.EnableAllItems(true);
                    }
                    else
                    {
                        this.EnableAllItems(true);
                    }
                }
                this._bOK = true;
            }
            else if ((this._nTimerID == 2) && this._bOK)
            {
                // Step 2 makes no SetDevInfoAll call while printing, so the timer keeps running.
                // Once the printer is idle, the step returns to 1 for a full check.
                this._bOK = false;
                nResult = this.IsStandBy();
                if (nResult == -1)
                {
                    this.SetDevInfoAll(1);
                    this.EnableAllItems(true);
                }
                else if (nResult == 0)
                {
                    this.FormatCurrentJob();
                }
                else
                {
                    this.FormatCurrentJob();
                    this._nTimerID = 1;
                }
                this._bOK = true;
            }
        }

        /// <summary>
        /// The range is checked before the printer is touched, so a bad range never starts a device
        /// query. Controls stay disabled while the printer is queried.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Application.DoEvents();
            if (this.MakePageIndexs())
            {
                this.EnableAllItems(false);
                // The device is reopened on every click, so a handle dropped after a failed
                // request is recovered here.
                if (!this.GetDevName())
                {
                    this.SetDevInfoAll(0);
                    this.EnableAllItems(true);
                }
                else
                {
                    int nResult = 0;
                    // The printing check runs first, so a busy printer is reported as printing
                    // instead of being checked for faults.
                    nResult = this.IsStandBy();
                    if (nResult == -1)
                    {
                        this.SetDevInfoAll(1);
                        this.EnableAllItems(true);
                    }
                    else if (nResult == 0)
                    {
                        this.SetDevInfoAll(2);
                        this.FormatCurrentJob();
                        // The timer keeps checking the job and re-enables the controls once the
                        // printer is idle.
                        this._nTimerID = 1;
                        this.tmrMain.Enabled = true;
                    }
                    else
                    {
                        this.SetDevInfoAll(3);
                        nResult = this.CheckSystemInfo();
                        if (nResult == -1)
                        {
                            this.SetDevInfoAll(1);
                            this.EnableAllItems(true);
                        }
                        else
                        {
                            if (nResult == 0)
                            {
                                // The state label shows "..." while the fault message box is open.
                                this.SetDevInfo_State("...");
                                this.ShowErrorMsg();
                                this.EnableAllItems(true);
                            }
                            else
                            {
                                // The caller sees DialogResult.OK once the form closes and reads
                                // the accepted settings through PrintSetup.
                                base.DialogResult = DialogResult.OK;
                                // A clone is stored, so later edits to _ptTmp can't reach the
                                // accepted settings.
                                this._ptSetup = this._ptTmp.Clone();
                                base.Close();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The timer is stopped before the handle is closed, so no Tick runs on a closed handle.
        /// </summary>
        private void frmPrintSetup_LP_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.tmrMain.Enabled = false;
            UsbCtrlFunc.CloseHandle(this._lpDevHandle);
            this._lpDevHandle = (IntPtr)(-1);
        }

        /// <summary>
        /// HalfCut is the low byte of the next 0x18 request, so a change reaches the printer with
        /// the next status query.
        /// </summary>
        private void cmbHalfCut_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                this._ptTmp.HalfCut = this.cmbHalfCut.SelectedIndex;
            }
        }

        /// <summary>
        /// StaticSequenceRepeat is static, so the choice is shared by all instances and outlives
        /// the dialog. These handlers are not gated by _bInitializing.
        /// </summary>
        private void rb_sequencefirst_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_sequencefirst.Checked)
            {
                StaticSequenceRepeat = true;
            }
        }

        /// <summary>
        /// Checking one priority button unchecks the other, so both handlers fire; only the one
        /// gaining the check writes the flag.
        /// </summary>
        private void rb_repeatfirst_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rb_repeatfirst.Checked)
            {
                StaticSequenceRepeat = false;
            }
        }

        /// <summary>
        /// Init copies the offset into _ptTmp itself before setting Value, so the gate only skips a
        /// second write of the same number.
        /// </summary>
        private void nudHOffset_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                this._ptTmp.HOffset = (int)this.nudHOffset.Value;
            }
        }

        private void nudVOffset_ValueChanged(object sender, EventArgs e)
        {
            if (!this._bInitializing)
            {
                this._ptTmp.VOffset = (int)this.nudVOffset.Value;
            }
        }

        /// <summary>
        /// The container holds tmrMain and imageList1. The USB handle is closed in FormClosed, not
        /// here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// nudCopy allows 1 to 1000 copies. Both offset boxes allow -48 to 48, with the sign bit
        /// set in the decimal bits for the minimum.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(frmPrintSetup_TP));
            this.label10 = new Label();
            this.groupBox1 = new GroupBox();
            this.lblPrinterOther = new Label();
            this.label6 = new Label();
            this.lblPrinterType = new Label();
            this.lable13 = new Label();
            this.lblPrinterState = new Label();
            this.label2 = new Label();
            this.lblPrinterName = new Label();
            this.label1 = new Label();
            this.btnRefresh = new Button();
            this.tmrMain = new System.Windows.Forms.Timer(this.components);
            this.imageList1 = new ImageList(this.components);
            this.btnOK = new Button();
            this.rdoPart = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.tbxRange = new TextBox();
            this.label3 = new Label();
            this.rdoCurentPage = new RadioButton();
            this.rdoAll = new RadioButton();
            this.lblOBO = new Label();
            this.groupBox3 = new GroupBox();
            this.nudCopy = new NumericUpDown();
            this.lblcopy = new Label();
            this.rb_repeatfirst = new RadioButton();
            this.rb_sequencefirst = new RadioButton();
            this.cbxOneByOne = new CheckBox();
            this.btnCancel = new Button();
            this.label8 = new Label();
            this.label9 = new Label();
            this.cmbDeepness = new ComboBox();
            this.cmbTurn = new ComboBox();
            this.groupBox4 = new GroupBox();
            this.gbxOption = new GroupBox();
            this.cmbHalfCut = new ComboBox();
            this.label5 = new Label();
            this.nudVOffset = new NumericUpDown();
            this.lblVOffset = new Label();
            this.nudHOffset = new NumericUpDown();
            this.lblHOffset = new Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.nudCopy.BeginInit();
            this.groupBox4.SuspendLayout();
            this.gbxOption.SuspendLayout();
            this.nudVOffset.BeginInit();
            this.nudHOffset.BeginInit();
            base.SuspendLayout();
            this.label10.BorderStyle = BorderStyle.Fixed3D;
            this.label10.Location = new Point(11, 0x189);
            this.label10.Name = "label10";
            this.label10.Size = new Size(460, 1);
            this.label10.TabIndex = 0x11;
            this.groupBox1.Controls.Add(this.lblPrinterOther);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.lblPrinterType);
            this.groupBox1.Controls.Add(this.lable13);
            this.groupBox1.Controls.Add(this.lblPrinterState);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.lblPrinterName);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.btnRefresh);
            this.groupBox1.Location = new Point(12, 10);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x1d2, 0x85);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "打印机";
            this.lblPrinterOther.Location = new Point(0x3f, 0x56);
            this.lblPrinterOther.Name = "lblPrinterOther";
            this.lblPrinterOther.Size = new Size(0x18a, 0x2c);
            this.lblPrinterOther.TabIndex = 1;
            this.lblPrinterOther.TextAlign = ContentAlignment.MiddleLeft;
            this.label6.Location = new Point(6, 0x56);
            this.label6.Name = "label6";
            this.label6.Size = new Size(0x34, 0x17);
            this.label6.TabIndex = 1;
            this.label6.Text = "备注：";
            this.label6.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPrinterType.Location = new Point(0x3f, 0x3f);
            this.lblPrinterType.Name = "lblPrinterType";
            this.lblPrinterType.Size = new Size(0x112, 0x17);
            this.lblPrinterType.TabIndex = 1;
            this.lblPrinterType.TextAlign = ContentAlignment.MiddleLeft;
            this.lable13.Location = new Point(6, 0x3f);
            this.lable13.Name = "lable13";
            this.lable13.Size = new Size(0x34, 0x17);
            this.lable13.TabIndex = 1;
            this.lable13.Text = "类型：";
            this.lable13.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPrinterState.Location = new Point(0x3f, 40);
            this.lblPrinterState.Name = "lblPrinterState";
            this.lblPrinterState.Size = new Size(0x112, 0x17);
            this.lblPrinterState.TabIndex = 1;
            this.lblPrinterState.TextAlign = ContentAlignment.MiddleLeft;
            this.label2.Location = new Point(6, 40);
            this.label2.Name = "label2";
            this.label2.Size = new Size(0x34, 0x17);
            this.label2.TabIndex = 1;
            this.label2.Text = "状态：";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;
            this.lblPrinterName.Location = new Point(0x3f, 0x11);
            this.lblPrinterName.Name = "lblPrinterName";
            this.lblPrinterName.Size = new Size(0x112, 0x17);
            this.lblPrinterName.TabIndex = 1;
            this.lblPrinterName.TextAlign = ContentAlignment.MiddleLeft;
            this.label1.Location = new Point(6, 0x11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0x34, 0x17);
            this.label1.TabIndex = 1;
            this.label1.Text = "名称：";
            this.label1.TextAlign = ContentAlignment.MiddleLeft;
            this.btnRefresh.Location = new Point(0x17e, 0x11);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(0x4b, 0x17);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            this.tmrMain.Tick += new EventHandler(this.tmrMain_Tick);
            this.imageList1.ImageStream = (ImageListStreamer)manager.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.White;
            this.imageList1.Images.SetKeyName(0, "one by one1.bmp");
            this.imageList1.Images.SetKeyName(1, "one by one2.bmp");
            this.btnOK.Location = new Point(0x129, 0x19b);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(0x4b, 0x17);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.rdoPart.AutoSize = true;
            this.rdoPart.Location = new Point(8, 0x42);
            this.rdoPart.Name = "rdoPart";
            this.rdoPart.Size = new Size(0x53, 0x10);
            this.rdoPart.TabIndex = 0;
            this.rdoPart.TabStop = true;
            this.rdoPart.Text = "页码范围：";
            this.rdoPart.UseVisualStyleBackColor = true;
            this.rdoPart.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
            this.groupBox2.Controls.Add(this.tbxRange);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.rdoPart);
            this.groupBox2.Controls.Add(this.rdoCurentPage);
            this.groupBox2.Controls.Add(this.rdoAll);
            this.groupBox2.Location = new Point(13, 0x95);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(0xcf, 0x89);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "页码范围";
            this.tbxRange.ImeMode = ImeMode.Off;
            this.tbxRange.Location = new Point(0x61, 0x40);
            this.tbxRange.Name = "tbxRange";
            this.tbxRange.Size = new Size(100, 0x15);
            this.tbxRange.TabIndex = 1;
            this.label3.Location = new Point(8, 0x5b);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0xbd, 0x2b);
            this.label3.TabIndex = 1;
            this.label3.Text = "请键入页码或用逗号分割的页码范围(例如：1,3,5-12)。";
            this.rdoCurentPage.AutoSize = true;
            this.rdoCurentPage.Location = new Point(8, 0x2b);
            this.rdoCurentPage.Name = "rdoCurentPage";
            this.rdoCurentPage.Size = new Size(0x3b, 0x10);
            this.rdoCurentPage.TabIndex = 0;
            this.rdoCurentPage.TabStop = true;
            this.rdoCurentPage.Text = "当前页";
            this.rdoCurentPage.UseVisualStyleBackColor = true;
            this.rdoCurentPage.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
            this.rdoAll.AutoSize = true;
            this.rdoAll.Location = new Point(8, 20);
            this.rdoAll.Name = "rdoAll";
            this.rdoAll.Size = new Size(0x2f, 0x10);
            this.rdoAll.TabIndex = 0;
            this.rdoAll.TabStop = true;
            this.rdoAll.Text = "全部";
            this.rdoAll.UseVisualStyleBackColor = true;
            this.rdoAll.CheckedChanged += new EventHandler(this.RadioButton_CheckedChanged);
            this.lblOBO.ImageIndex = 1;
            this.lblOBO.ImageList = this.imageList1;
            this.lblOBO.Location = new Point(6, 0x47);
            this.lblOBO.Name = "lblOBO";
            this.lblOBO.Size = new Size(100, 0x30);
            this.lblOBO.TabIndex = 4;
            this.groupBox3.Controls.Add(this.nudCopy);
            this.groupBox3.Controls.Add(this.lblcopy);
            this.groupBox3.Controls.Add(this.rb_repeatfirst);
            this.groupBox3.Controls.Add(this.rb_sequencefirst);
            this.groupBox3.Controls.Add(this.lblOBO);
            this.groupBox3.Controls.Add(this.cbxOneByOne);
            this.groupBox3.Location = new Point(230, 0x95);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(0xf9, 0x86);
            this.groupBox3.TabIndex = 11;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "副本";
            this.nudCopy.Location = new Point(0x51, 20);
            int[] bits = new int[4];
            bits[0] = 0x3e8;
            this.nudCopy.Maximum = new decimal(bits);
            int[] numArray2 = new int[4];
            numArray2[0] = 1;
            this.nudCopy.Minimum = new decimal(numArray2);
            this.nudCopy.Name = "nudCopy";
            this.nudCopy.Size = new Size(0x70, 0x15);
            this.nudCopy.TabIndex = 9;
            int[] numArray3 = new int[4];
            numArray3[0] = 1;
            this.nudCopy.Value = new decimal(numArray3);
            this.lblcopy.Location = new Point(6, 20);
            this.lblcopy.Name = "lblcopy";
            this.lblcopy.Size = new Size(0x2c, 0x17);
            this.lblcopy.TabIndex = 8;
            this.lblcopy.Text = "份数：";
            this.lblcopy.TextAlign = ContentAlignment.MiddleLeft;
            this.rb_repeatfirst.AutoSize = true;
            this.rb_repeatfirst.Enabled = false;
            this.rb_repeatfirst.Location = new Point(0x7a, 0x6d);
            this.rb_repeatfirst.Name = "rb_repeatfirst";
            this.rb_repeatfirst.Size = new Size(0x47, 0x10);
            this.rb_repeatfirst.TabIndex = 7;
            this.rb_repeatfirst.Text = "重复优先";
            this.rb_repeatfirst.UseVisualStyleBackColor = true;
            this.rb_repeatfirst.CheckedChanged += new EventHandler(this.rb_repeatfirst_CheckedChanged);
            this.rb_sequencefirst.AutoSize = true;
            this.rb_sequencefirst.Checked = true;
            this.rb_sequencefirst.Enabled = false;
            this.rb_sequencefirst.Location = new Point(0x7a, 0x55);
            this.rb_sequencefirst.Name = "rb_sequencefirst";
            this.rb_sequencefirst.Size = new Size(0x47, 0x10);
            this.rb_sequencefirst.TabIndex = 6;
            this.rb_sequencefirst.TabStop = true;
            this.rb_sequencefirst.Text = "序号优先";
            this.rb_sequencefirst.UseVisualStyleBackColor = true;
            this.rb_sequencefirst.CheckedChanged += new EventHandler(this.rb_sequencefirst_CheckedChanged);
            this.cbxOneByOne.AutoSize = true;
            this.cbxOneByOne.Checked = true;
            this.cbxOneByOne.CheckState = CheckState.Checked;
            this.cbxOneByOne.Location = new Point(0x7a, 0x3f);
            this.cbxOneByOne.Name = "cbxOneByOne";
            this.cbxOneByOne.Size = new Size(0x48, 0x10);
            this.cbxOneByOne.TabIndex = 3;
            this.cbxOneByOne.Text = "逐份打印";
            this.cbxOneByOne.UseVisualStyleBackColor = true;
            this.cbxOneByOne.CheckedChanged += new EventHandler(this.cbxOneByOne_CheckedChanged);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0x18a, 0x19b);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.label8.Location = new Point(6, 0x11);
            this.label8.Name = "label8";
            this.label8.Size = new Size(0x45, 0x17);
            this.label8.TabIndex = 1;
            this.label8.Text = "浓度：";
            this.label8.TextAlign = ContentAlignment.MiddleLeft;
            this.label9.Location = new Point(6, 0x2b);
            this.label9.Name = "label9";
            this.label9.Size = new Size(0x45, 0x17);
            this.label9.TabIndex = 1;
            this.label9.Text = "翻转：";
            this.label9.TextAlign = ContentAlignment.MiddleLeft;
            this.cmbDeepness.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDeepness.FormattingEnabled = true;
            this.cmbDeepness.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7" });
            this.cmbDeepness.Location = new Point(0x51, 0x12);
            this.cmbDeepness.Name = "cmbDeepness";
            this.cmbDeepness.Size = new Size(0xa2, 20);
            this.cmbDeepness.TabIndex = 0;
            this.cmbDeepness.SelectedIndexChanged += new EventHandler(this.cmbDeepness_SelectedIndexChanged);
            this.cmbTurn.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbTurn.FormattingEnabled = true;
            this.cmbTurn.Items.AddRange(new object[] { "无", "水平翻转", "垂直翻转", "水平加垂直翻转" });
            this.cmbTurn.Location = new Point(0x51, 0x2c);
            this.cmbTurn.Name = "cmbTurn";
            this.cmbTurn.Size = new Size(0xa2, 20);
            this.cmbTurn.TabIndex = 0;
            this.cmbTurn.SelectedIndexChanged += new EventHandler(this.cmbTurn_SelectedIndexChanged);
            this.groupBox4.Controls.Add(this.cmbTurn);
            this.groupBox4.Controls.Add(this.cmbDeepness);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new Point(230, 0x124);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(0xf9, 0x4a);
            this.groupBox4.TabIndex = 13;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "高级";
            this.gbxOption.Controls.Add(this.nudVOffset);
            this.gbxOption.Controls.Add(this.cmbHalfCut);
            this.gbxOption.Controls.Add(this.label5);
            this.gbxOption.Controls.Add(this.lblVOffset);
            this.gbxOption.Controls.Add(this.lblHOffset);
            this.gbxOption.Controls.Add(this.nudHOffset);
            this.gbxOption.Location = new Point(13, 0x124);
            this.gbxOption.Name = "gbxOption";
            this.gbxOption.Size = new Size(0xcf, 0x62);
            this.gbxOption.TabIndex = 0x12;
            this.gbxOption.TabStop = false;
            this.gbxOption.Text = "选项";
            this.cmbHalfCut.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbHalfCut.FormattingEnabled = true;
            this.cmbHalfCut.Items.AddRange(new object[] { "全无", "半切", "划分隔线" });
            this.cmbHalfCut.Location = new Point(0x61, 0x11);
            this.cmbHalfCut.Name = "cmbHalfCut";
            this.cmbHalfCut.Size = new Size(100, 20);
            this.cmbHalfCut.TabIndex = 1;
            this.cmbHalfCut.SelectedIndexChanged += new EventHandler(this.cmbHalfCut_SelectedIndexChanged);
            this.label5.Location = new Point(6, 14);
            this.label5.Name = "label5";
            this.label5.Size = new Size(0x41, 0x17);
            this.label5.TabIndex = 1;
            this.label5.Text = "半切：";
            this.label5.TextAlign = ContentAlignment.MiddleLeft;
            this.nudVOffset.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.nudVOffset.Location = new Point(0x61, 70);
            int[] numArray4 = new int[4];
            numArray4[0] = 0x30;
            this.nudVOffset.Maximum = new decimal(numArray4);
            int[] numArray5 = new int[4];
            numArray5[0] = 0x30;
            numArray5[3] = -2147483648;
            this.nudVOffset.Minimum = new decimal(numArray5);
            this.nudVOffset.Name = "nudVOffset";
            this.nudVOffset.Size = new Size(100, 0x17);
            this.nudVOffset.TabIndex = 0x17;
            this.nudVOffset.ValueChanged += new EventHandler(this.nudVOffset_ValueChanged);
            this.lblVOffset.AccessibleName = "垂直偏移:";
            this.lblVOffset.AutoSize = true;
            this.lblVOffset.Location = new Point(6, 0x4a);
            this.lblVOffset.Name = "lblVOffset";
            this.lblVOffset.Size = new Size(0x3b, 12);
            this.lblVOffset.TabIndex = 0x16;
            this.lblVOffset.Text = "垂直偏移:";
            this.nudHOffset.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.nudHOffset.Location = new Point(0x61, 0x2b);
            int[] numArray6 = new int[4];
            numArray6[0] = 0x30;
            this.nudHOffset.Maximum = new decimal(numArray6);
            int[] numArray7 = new int[4];
            numArray7[0] = 0x30;
            numArray7[3] = -2147483648;
            this.nudHOffset.Minimum = new decimal(numArray7);
            this.nudHOffset.Name = "nudHOffset";
            this.nudHOffset.Size = new Size(100, 0x17);
            this.nudHOffset.TabIndex = 0x15;
            this.nudHOffset.ValueChanged += new EventHandler(this.nudHOffset_ValueChanged);
            this.lblHOffset.AccessibleName = "水平偏移:";
            this.lblHOffset.AutoSize = true;
            this.lblHOffset.Location = new Point(5, 0x30);
            this.lblHOffset.Name = "lblHOffset";
            this.lblHOffset.Size = new Size(0x3b, 12);
            this.lblHOffset.TabIndex = 20;
            this.lblHOffset.Text = "水平偏移:";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1e1, 0x1be);
            base.Controls.Add(this.gbxOption);
            base.Controls.Add(this.groupBox4);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.label10);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox2);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmPrintSetup_TP";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "打印";
            base.FormClosed += new FormClosedEventHandler(this.frmPrintSetup_LP_FormClosed);
            base.Load += new EventHandler(this.frmPrintSetup_LP_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.nudCopy.EndInit();
            this.groupBox4.ResumeLayout(false);
            this.gbxOption.ResumeLayout(false);
            this.gbxOption.PerformLayout();
            this.nudVOffset.EndInit();
            this.nudHOffset.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// A value set here is what Load clones, and Init still writes Turn and HalfCut straight
        /// into it. After a successful OK, it returns the clone of _ptTmp stored by btnOK_Click.
        /// </summary>
        public PTDatas PrintSetup
        {
            get
            {
                return this._ptSetup;
            }
            set
            {
                this._ptSetup = value;
            }
        }

        /// <summary>
        /// GetDevName closes a handle passed in here on the first refresh, which Init triggers, and
        /// opens its own.
        /// </summary>
        public IntPtr DevHandle
        {
            set
            {
                this._lpDevHandle = value;
            }
        }

        /// <summary>
        /// Its material and page size are read during every status query, so it is set before
        /// ShowDialog.
        /// </summary>
        public PageSetupInfo PageSetup
        {
            get
            {
                return this._pgSetup;
            }
            set
            {
                this._pgSetup = value;
            }
        }

        /// <summary>
        /// Bounds every page index, and "All" prints exactly this many pages. It defaults to 0.
        /// </summary>
        public int PageCount
        {
            set
            {
                this._nPageCount = value;
            }
        }

        /// <summary>
        /// A 0-based value, like the indexes the parser produces.
        /// </summary>
        public int CurrentPage
        {
            set
            {
                this._nCurrentPage = value;
            }
        }

        /// <summary>
        /// The list is not copied. EnumerateDevs clears and refills this same object on every
        /// refresh.
        /// </summary>
        public List<DevInfo> DevList
        {
            set
            {
                this._devList = value;
            }
        }

        /// <summary>
        /// Applied to the captions only once, at Load. Later messages and labels read the current
        /// value each time they are built.
        /// </summary>
        public LanguageDef Language
        {
            set
            {
                this._ldLanguage = value;
            }
        }

        /// <summary>
        /// Starts true. Within this class it is only written, by Init when the sequence/repeat
        /// option is enabled and by the two priority handlers.
        /// </summary>
        public static bool StaticSequenceRepeat = true;
    }
}
