/*
 * Shared declarations for the editor: byte-packed structs laid out like the Windows BMP headers,
 * the drawing-job codes, two callback delegate types, and the language enum with its alias names.
 */
using Microsoft.Win32;
using Net.Pelsanex.NRtfTree.Core;
using MyGraphics;
using PageSetup;
using SP_Editor.Properties;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Windows.Forms;



namespace SP_Editor
{
    /// <summary>
    /// Holds one header followed by a single color entry, so only the first palette slot is part of
    /// this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagBITMAPINFO
    {
        public tagBITMAPINFOHEADER bmiHeader;
        public tagRGBQUAD bmiColors;

    }
    /// <summary>
    /// Pack = 1 keeps the fields adjacent, which gives the 14 bytes of a BMP file header: 2 + 4 + 2
    /// + 2 + 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagBITMAPFILEHEADER
    {
        public Int16 bfType;
        public int bfSize;
        public Int16 bfReserved1;
        public Int16 bfReserved2;
        public int bfOffBits;
    }

    /// <summary>
    /// Packed to 40 bytes: nine 4-byte ints plus two 2-byte shorts. In the BMP format, biSize
    /// carries that size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagBITMAPINFOHEADER
    {
        public int biSize;
        public int biWidth;
        public int biHeight;
        public Int16 biPlanes;
        public Int16 biBitCount;
        public int biCompression;
        public int biSizeImage;
        public int biXPelsPerMeter;
        public int biYPelsPerMeter;
        public int biClrUsed;
        public int biClrImportant;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct tagRGBQUAD
    {
        public byte rgbBlue;
        public byte rgbGreen;
        public byte rgbRed;
        public byte rgbReserved;
    }

    /// <summary>
    /// The values count up by one, so each names a single job and they are not bit flags: Size (3)
    /// equals Select | Move.
    /// </summary>
    public enum CurrentJobs : uint
    {
        None = 0,
        Select = 0x1,
        Move = 0x2,
        Size = 0x3,
        Rotate = 0x4,
        DrawLine = 0x5,
        Rectangle = 0x6,
        Text = 0x7,
        Ellipse = 0x8,
        FreeLine = 0x9,
        Polygon = 0xa,
    }
    /// <summary>
    /// The ref parameters let a handler replace the path list, the direction flag and the margin
    /// that the caller sees.
    /// </summary>
    public delegate void PageSetupCallBackHandler(PageSetupInfo pgSetup, ref List<GraphicsPath> pgPaths, ref bool bPrintDirection, ref PointF pfPaintMargin);
    public delegate void ImageCreatedCallBackHandler(List<Image> ls);
    /// <summary>
    /// 语言的定义。
    /// </summary>
    public enum LanguageDef
    {
        LAN_EN = 0,
        LAN_CHS,
        /// <summary>
        /// Korean: no resource or menu selects it.
        /// </summary>
        LAN_KOR,
        /// <summary>
        /// The aliases share the two base values, so Enum.Parse of "zh_CN" yields LAN_CHS, while
        /// ToString on a shared value may return any of its names.
        /// </summary>
        LAN_ENG = LAN_EN,
        LAN_ENG_GB = LAN_EN,
        English = LAN_EN,
        english = LAN_EN,
        en_US = LAN_EN,
        en_GB = LAN_EN,
        enUS = LAN_EN,
        Chinese = LAN_CHS,
        chinese = LAN_CHS,
        zh_CN = LAN_CHS,
        zh_CHN = LAN_CHS,
        zhCN = LAN_CHS,
    }
}
