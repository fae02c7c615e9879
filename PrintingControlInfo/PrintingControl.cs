/*
 * Decodes printer status replies into flag objects and encodes per-page control bits for sending.
 * PRINTER_FLAG and P76_PRINTER_FLAG each take an 8-byte reply and split it into two 16-bit status
 * registers plus two more values. The two classes use different byte positions and byte orders.
 * PrintingControl holds the mutable transfer state of a print job (handle, frame and buffer
 * counters, page progress) and can copy itself. PAGE_REG_BITS packs page start/end, cut and
 * material settings into a two-byte page register, with the second byte's layout chosen by device
 * type.
 */
using System;
using PageSetup;
using PrintSetup;
using PrintingControlInfo;

#region PrintingControl
namespace PrintingControlInfo
{
    /// <summary>
    /// Reply layout: system register at offset 0, material register at offset 2, a big-endian
    /// checksum at 4-5 and two bytes at 6-7.
    /// </summary>
    public class PRINTER_FLAG
    {
        public SystemState_REG SystemState;
        public MSTA_REG MaterialState;
        public ushort CheckSum;
        public byte Rev1, Rev2;

        /// <summary>
        /// Needs at least eight bytes. With a shorter array the code throws inside the try, fields
        /// assigned before the failing index keep their new values, and the error text is shown in
        /// a message box.
        /// </summary>
        public void Refresh(byte[] b)
        {
            try
            {
                this.SystemState = SystemState_REG.FromBytes(b, 0);
                this.MaterialState = MSTA_REG.FromBytes(b, 2);
                // High byte first: b[4]=0x12 and b[5]=0x34 give 0x1234.
                this.CheckSum = b[4];
                this.CheckSum <<= 8;
                this.CheckSum += b[5];
                this.Rev1 = b[6];
                this.Rev2 = b[7];
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }
    }

    /// <summary>
    /// Each bool is one bit of a 16-bit register read low byte first: bits 0-7 come from
    /// bytes[nStart] and bits 8-15 from bytes[nStart+1].
    /// </summary>
    public struct P76_FSTA_REG
    {
        public bool pBuf0Full;   // BIT 0 / 当页0号缓冲区已满
        public bool pBuf1Full;   // BIT 1 / 当页1号缓冲区已满
        public bool pBuf2Full;   // BIT 2 / 当页2号缓冲区已满
        public bool CoverOpen;   // BIT 3 / 机械操作中
        public bool LabEnd;      // BIT 4 / 标签用完了
        public bool RibEnd;      // BIT 5 / 色带用完了
        public bool PrtSta;      // BIT 6 / 正在打印
        public bool sDevBusy;    // BIT 7 / 通讯忙
        public bool LabRwErr;    // BIT 8 / 标签通讯失败
        public bool qCutErr;     // BIT 9 / 切刀错误
        public bool Rev3;        // BIT 10 / 保留
        public bool LinPrtEnd;   // BIT 11 / 关联打印未完成
        public bool MatOut;      // BIT 12 / 有标签在电热管口
        public bool HeadPush;    // BIT 13 / 标签打印头压下
        public bool Rev2;        // BIT 14 / 保留
        public bool NeedAuthen;  // BIT 15 / 机械已操作,执行标签认证

        /// <summary>
        /// With fewer than two bytes from nStart it returns without touching any field, so the
        /// earlier values remain.
        /// </summary>
        public void FromBytes(byte[] bytes,int nStart)
        {
            if (bytes.Length < nStart + 2)
            {
                return;
            }

            this.pBuf0Full = Convert.ToBoolean(bytes[nStart] & 0x01);
            this.pBuf1Full = Convert.ToBoolean(bytes[nStart] & 0x02);
            this.pBuf2Full = Convert.ToBoolean(bytes[nStart] & 0x04);
            this.CoverOpen = Convert.ToBoolean(bytes[nStart] & 0x08);
            this.LabEnd = Convert.ToBoolean(bytes[nStart] & 0x10);
            this.RibEnd = Convert.ToBoolean(bytes[nStart] & 0x20);
            this.PrtSta = Convert.ToBoolean(bytes[nStart] & 0x40);
            this.sDevBusy = Convert.ToBoolean(bytes[nStart] & 0x80);

            this.LabRwErr = Convert.ToBoolean(bytes[nStart +1] & 0x01);
            this.qCutErr = Convert.ToBoolean(bytes[nStart +1] & 0x02);
            this.Rev3 = Convert.ToBoolean(bytes[nStart +1] & 0x04);
            this.LinPrtEnd = Convert.ToBoolean(bytes[nStart +1] & 0x08);
            this.MatOut = Convert.ToBoolean(bytes[nStart +1] & 0x10);
            this.HeadPush = Convert.ToBoolean(bytes[nStart +1] & 0x20);
            // Bit 14 (0x40 of the second byte) is not read, and Clear doesn't reset Rev2, so Rev2
            // stays at its default false.
            this.NeedAuthen = Convert.ToBoolean(bytes[nStart + 1] & 0x80);
        }

        public void Clear()
        {
             pBuf0Full   =false;
             pBuf1Full   =false;
             pBuf2Full   =false; 
             CoverOpen   =false; 
             LabEnd      =false; 
             RibEnd      =false; 
             PrtSta     =false;  
             sDevBusy    =false; 
             LabRwErr    =false; 
             qCutErr     =false; 
             Rev3        =false; 
             LinPrtEnd   =false; 
             MatOut      =false; 
             HeadPush    =false; 
             NeedAuthen  =false; 
        }
    }

    /// <summary>
    /// Same two-byte, low-byte-first bit layout as P76_FSTA_REG.
    /// </summary>
    public struct P76_MSTA_REG
    {
        public bool BufFull;     // BIT 0 / 打印缓冲区已满
        public bool MatIn;       // BIT 1 / 标签墨带盒装好了
        public bool LabOver;     // BIT 2 / 标签不够了
        public bool LabRdErr;    // BIT 3 / 标签读取错误
        public bool PrtCancel;   // BIT 4 / 打印取消
        public bool MoPrting;    // BIT 5 / 真正打印中!
        public bool BatLow;      // BIT 6 / 电量过低
        public bool ChkMatOk;    // BIT 7 / 便签纸正确认证
        public bool RibOver;     // BIT 8 / 色带不够了
        public bool RibRdErr;    // BIT 9 / 色带信息读取错误
        public bool ComExeSta;   // BIT 10/ 通讯执行中
        public bool RibBreak;    // BIT 11/ 色带断开了！
        public bool Cuting;      // BIT 12/ 正在切割
        public bool RdLibErr;    // BIT 13/ 标签信息读取错误
        public bool FileBad;     // BIT 14/ 标签库错误
        public bool Rev1;        // BIT 15/ 保留
        public void FromBytes(byte[] bytes, int nStart)
        {
            if (bytes.Length < nStart + 2)
            {
                return;
            }
            this.BufFull = Convert.ToBoolean(bytes[nStart] & 0x01);
            this.MatIn = Convert.ToBoolean(bytes[nStart] & 0x02);
            this.LabOver = Convert.ToBoolean(bytes[nStart] & 0x04);
            this.LabRdErr = Convert.ToBoolean(bytes[nStart] & 0x08);
            this.PrtCancel = Convert.ToBoolean(bytes[nStart] & 0x10);
            this.MoPrting = Convert.ToBoolean(bytes[nStart] & 0x20);
            this.BatLow = Convert.ToBoolean(bytes[nStart] & 0x40);
            this.ChkMatOk = Convert.ToBoolean(bytes[nStart] & 0x80);

            this.RibOver = Convert.ToBoolean(bytes[nStart + 1] & 0x01);
            this.RibRdErr = Convert.ToBoolean(bytes[nStart + 1] & 0x02);
            this.ComExeSta = Convert.ToBoolean(bytes[nStart + 1] & 0x04);
            this.RibBreak = Convert.ToBoolean(bytes[nStart + 1] & 0x08);
            this.Cuting = Convert.ToBoolean(bytes[nStart + 1] & 0x10);
            this.RdLibErr = Convert.ToBoolean(bytes[nStart + 1] & 0x20);
            this.FileBad = Convert.ToBoolean(bytes[nStart + 1] & 0x40);
            this.Rev1 = Convert.ToBoolean(bytes[nStart + 1] & 0x80);
        }

        public void Clear()
        {
            BufFull = false;
            MatIn = false;
            LabOver = false;
            LabRdErr = false;
            PrtCancel = false;
            MoPrting = false;
            BatLow = false;
            ChkMatOk = false;
            RibOver = false;
            RibRdErr = false;
            FileBad = false;
            Rev1 = false;
        }
    }

    /// <summary>
    /// Reply layout differs from PRINTER_FLAG: material register at offset 0, flag register at
    /// offset 2, then two little-endian 16-bit counters at 4-5 and 6-7.
    /// </summary>
    public class P76_PRINTER_FLAG
    {
        /// <summary>
        /// These are mutable structs held in fields, so FromBytes and Clear change them in place
        /// here; calling them on a copy taken out of these fields would change only the copy.
        /// </summary>
        public P76_FSTA_REG FSTA_REG = new P76_FSTA_REG();
        public P76_MSTA_REG MSTA_REG = new P76_MSTA_REG();
        //打印页标
        public ushort pPageCnt;
        //通讯量
        public ushort SendData;
        public void Refresh(byte[] b)
        {
            // Any exception, such as an array shorter than eight bytes, is swallowed without
            // notice.
            try
            {
                // Runs first so that a reply too short to reach the counters leaves them at zero
                // rather than at the previous values.
                Clear();
                this.FSTA_REG.FromBytes(b, 2);
                this.MSTA_REG.FromBytes(b, 0);
                // Low byte first: b[4]=0x02 and b[5]=0x01 give 0x0102 = 258.
                this.pPageCnt = b[5];
                this.pPageCnt <<= 8;
                this.pPageCnt += b[4];
                this.SendData = b[7];
                this.SendData <<= 8;
                this.SendData += b[6];
            }
            catch
            { }
        }
        private void Clear()
        {
            this.FSTA_REG.Clear();
            this.MSTA_REG.Clear();
           
            this.pPageCnt = 0;
            this.SendData = 0;
        }
    }

    /// <summary>
    /// Per-job transfer state; every field is public and is read and written by callers, not by
    /// this class.
    /// </summary>
    public class PrintingControl
    {
        /// <summary>
        /// Starts at -1, the Win32 invalid handle value, until a device handle is assigned.
        /// </summary>
        public IntPtr DevHandle = (IntPtr)(-1);

        public int CurrentFrame = 0;
        public int FrameTransferred = 0;
        public int FrameLeft = 0;

        public int ColumnLeft = 0;

        public int ErrorCode = 0;

        public bool PrintingStarted = false;

        public ushort CheckSum = 0;

        public int CurrentBuf = 0;
        public bool Buf1Valid = false;
        public bool Buf2Valid = false;
        public int BufWaitForPrint = 0;

        public int Copy = 0;

        public int SNCount = 0;

        public int PagePrinted = 0;
        public int CurrentPage = 0;
        public int CurrentSubPage = 0;

        /// <summary>
        /// Turns a Win32 error code into system message text in the neutral/default language; the
        /// text comes back through the ref string.
        /// </summary>
        public static string FormatMessage(int nError)
        {
            string strMessage = "";
            UsbCtrlFunc.FormatMessage(
                    0x1300, // FORMAT_MESSAGE_FROM_SYSTEM | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_ALLOCATE_BUFFER
                    (IntPtr)0,
                    nError,
                    UsbCtrlFunc.MAKELANGID(UsbCtrlFunc.LANG_NEUTRAL, UsbCtrlFunc.SUBLANG_DEFAULT),
                    ref strMessage,
                    0,
                    0
                );
            return strMessage;
        }

        /// <summary>
        /// Copies every field. All of them are value types, so the clone's counters change
        /// independently, while DevHandle holds the same handle value and so refers to the same
        /// device.
        /// </summary>
        public PrintingControl Clone()
        {
            PrintingControl pctrl = new PrintingControl();
            pctrl.Buf1Valid = this.Buf1Valid;
            pctrl.Buf2Valid = this.Buf2Valid;
            pctrl.BufWaitForPrint = this.BufWaitForPrint;
            pctrl.CheckSum = this.CheckSum;
            pctrl.ColumnLeft = this.ColumnLeft;
            pctrl.Copy = this.Copy;
            pctrl.CurrentBuf = this.CurrentBuf;
            pctrl.CurrentFrame = this.CurrentFrame;
            pctrl.CurrentPage = this.CurrentPage;
            pctrl.CurrentSubPage = this.CurrentSubPage;
            pctrl.DevHandle = this.DevHandle;
            pctrl.ErrorCode = this.ErrorCode;
            pctrl.FrameLeft = this.FrameLeft;
            pctrl.FrameTransferred = this.FrameTransferred;
            pctrl.PagePrinted = this.PagePrinted;
            pctrl.PrintingStarted = this.PrintingStarted;
            pctrl.SNCount = this.SNCount;

            return pctrl;
        }
    }

    public struct PAGE_REG_BITS
    {
        public int BufNo;
        public int PageSt;
        public int PageEnd;
        public int PrtEnd;
        public int Cut;
        public int Savepaper;
        public int FirstCut;
        public int Nodu;
        public int Mat;
        public int Color;
        /// <summary>
        /// deviceType 0 selects one layout for the second byte, and any other value selects the
        /// other.
        /// </summary>
        public byte[] ToBtyeArray(int deviceType =0)
        {
            byte[] bPageState = new byte[2];
            // A flag counts as set when it is greater than zero; bit 0 is never set and BufNo is
            // not encoded.
            if (this.PageSt > 0)
                bPageState[0] |= 0x02;
            if (this.PageEnd > 0)
                bPageState[0] |= 0x04;
            if (this.PrtEnd > 0)
                bPageState[0] |= 0x08;
            // Clears the high nibble so Cut alone fills bits 4-7, and the byte cast keeps only the
            // low four bits of Cut; e.g. PageSt, PrtEnd and Cut=1 give 0x02|0x08|0x10 = 0x1A.
            bPageState[0] &= 0x0F;
            bPageState[0] |= (byte)(this.Cut << 4);
            if (deviceType != 0)
            {
                // Mat goes in bits 4-7 and Nodu in the low nibble; e.g. Mat=2 and Nodu=3 give
                // 0x23.
                bPageState[1] = (byte)this.Mat;
                bPageState[1] <<= 4;
                bPageState[1] |= (byte)this.Nodu;
            }
            else
            {
                // Mat goes in bits 6-7, Nodu from bit 2 up and FirstCut in bits 0-1; e.g. Mat=1,
                // Nodu=1 and FirstCut=2 give 0x40|0x04|0x02 = 0x46.
                bPageState[1] = (byte)this.Mat;
                bPageState[1] <<= 6;
                bPageState[1] |= (byte)(this.Nodu << 2);
                bPageState[1] |= (byte)(this.FirstCut & 0x03);
            }
            return bPageState;
        }
    }
    
}
#endregion
