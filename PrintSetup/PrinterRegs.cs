using System;

namespace PrintSetup
{
    /// <summary>
    /// 系统状态寄存器: bytes 0-1 of a TP printer's reply, low byte first. The bits sit where the
    /// P76 registers (PrintingControlInfo) keep the same flags: MatIn bit 1, CoverOpen bit 3,
    /// Prting bit 6 (PrtSta) and HeadPush bit 13.
    /// </summary>
    public struct SystemState_REG
    {
        public bool MatIn;       // BIT 1 / 介质已装入
        public bool CoverOpen;   // BIT 3 / 上盖打开
        public bool Prting;      // BIT 6 / 正在打印
        public bool HeadPush;    // BIT 13 / 打印头压下(设备忙)

        /// <summary>
        /// Fewer than two bytes from nStart give a register with every flag clear.
        /// </summary>
        public static SystemState_REG FromBytes(byte[] bytes, int nStart)
        {
            SystemState_REG reg = new SystemState_REG();
            if (bytes == null || bytes.Length < nStart + 2)
            {
                return reg;
            }
            int nValue = bytes[nStart] | (bytes[nStart + 1] << 8);
            reg.MatIn = (nValue & 0x0002) != 0;
            reg.CoverOpen = (nValue & 0x0008) != 0;
            reg.Prting = (nValue & 0x0040) != 0;
            reg.HeadPush = (nValue & 0x2000) != 0;
            return reg;
        }
    }

    /// <summary>
    /// 材料状态寄存器: bytes 2-3 of a TP printer's reply, low byte first, laid out as
    /// P76_MSTA_REG: LabEnd bit 2 (LabOver), LabRdErr bit 3, Ok bit 7 (ChkMatOk: the material
    /// was checked and fits the settings), RibEnd bit 8 (RibOver) and RibRdErr bit 9.
    /// </summary>
    public struct MSTA_REG
    {
        public bool LabEnd;      // BIT 2 / 标签用完
        public bool LabRdErr;    // BIT 3 / 标签读取错误
        public bool Ok;          // BIT 7 / 材料认证正确
        public bool RibEnd;      // BIT 8 / 色带用完
        public bool RibRdErr;    // BIT 9 / 色带读取错误

        public static MSTA_REG FromBytes(byte[] bytes, int nStart)
        {
            MSTA_REG reg = new MSTA_REG();
            if (bytes == null || bytes.Length < nStart + 2)
            {
                return reg;
            }
            int nValue = bytes[nStart] | (bytes[nStart + 1] << 8);
            reg.LabEnd = (nValue & 0x0004) != 0;
            reg.LabRdErr = (nValue & 0x0008) != 0;
            reg.Ok = (nValue & 0x0080) != 0;
            reg.RibEnd = (nValue & 0x0100) != 0;
            reg.RibRdErr = (nValue & 0x0200) != 0;
            return reg;
        }
    }
}
