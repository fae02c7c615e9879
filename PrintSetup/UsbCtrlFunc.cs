using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PrintSetup
{
    /// <summary>
    /// TP打印机USB接口: the calls of the printer's USB driver library (UsbCtrl.dll) and the
    /// system message text of kernel32. A handle is -1 when no device is open. Every transfer
    /// returns a negative value on failure and leaves the reason in the last Win32 error.
    /// </summary>
    public class UsbCtrlFunc
    {
        public const int LANG_NEUTRAL = 0x00;
        public const int SUBLANG_DEFAULT = 0x01;

        /// <summary>
        /// Called once for each TP printer present, with its device path.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate void EnumDevCallBack(string devPath);

        //枚举设备, 返回设备数
        [DllImport("UsbCtrl.dll", CharSet = CharSet.Ansi)]
        public static extern int EnumrateTpDevs(EnumDevCallBack callBack);

        //按路径打开设备, 失败返回-1
        [DllImport("UsbCtrl.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr OpenByPath(string devPath);

        [DllImport("UsbCtrl.dll", EntryPoint = "CloseDevice")]
        public static extern bool CloseHandle(IntPtr hDev);

        //设备描述(产品名)和设备号, 成功返回1
        [DllImport("UsbCtrl.dll", CharSet = CharSet.Ansi)]
        public static extern int GetDevDesc(string devPath, StringBuilder devName, int nSize, ref int devID);

        //重新启动设备, 成功返回1
        [DllImport("UsbCtrl.dll", SetLastError = true)]
        public static extern int ResetDev(int devID);

        [DllImport("UsbCtrl.dll", SetLastError = true)]
        public static extern bool ResetPort(IntPtr hDev);

        /// <summary>
        /// Vendor request wIndex with parameter wValue; the 8-byte reply lands in answer.
        /// Returns the reply length.
        /// </summary>
        [DllImport("UsbCtrl.dll", SetLastError = true)]
        public static extern int VendorReq(IntPtr hDev, byte wIndex, ushort wValue, byte[] answer, int nTimeout);

        /// <summary>
        /// Sends nLength bytes of data (frames of page data) to the bulk endpoint. Returns the
        /// count sent.
        /// </summary>
        [DllImport("UsbCtrl.dll", SetLastError = true)]
        public static extern int WriteData(IntPtr hDev, byte[] data, int nLength, int nTimeout);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, ref string lpBuffer, int nSize, int Arguments);

        public static int MAKELANGID(int primary, int sub)
        {
            return (sub << 10) | primary;
        }
    }

    /// <summary>
    /// TP打印机HID接口 (HidUsbCtrl.dll): printers that present themselves as HID devices.
    /// </summary>
    public class HidUsbCtrlFunc
    {
        [DllImport("HidUsbCtrl.dll", EntryPoint = "GetFirstDevPath", CharSet = CharSet.Ansi)]
        private static extern int GetFirstDevPath(StringBuilder devPath, int nSize);

        /// <summary>
        /// The path of the first HID printer, or an empty string when there is none.
        /// </summary>
        public static string GetFirstDevPath()
        {
            StringBuilder sb = new StringBuilder(260);
            if (GetFirstDevPath(sb, sb.Capacity) <= 0)
            {
                return string.Empty;
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 设备信息: path, product name and device number of one printer.
    /// </summary>
    public class DevInfo
    {
        private string _strDevPath = string.Empty;
        private string _strDevName = string.Empty;
        private int _nDevID = 0;

        /// <summary>
        /// A path that the driver does not know gives an empty name.
        /// </summary>
        public DevInfo(string devPath)
        {
            _strDevPath = devPath;
            StringBuilder sb = new StringBuilder(128);
            if (UsbCtrlFunc.GetDevDesc(devPath, sb, sb.Capacity, ref _nDevID) == 1)
            {
                _strDevName = sb.ToString();
            }
        }

        public string DevPath
        {
            get { return _strDevPath; }
        }
        public string DevName
        {
            get { return _strDevName; }
        }
        public int DevID
        {
            get { return _nDevID; }
        }
    }
}
