/*
 * Declares bitmap file header, colour entry and bitmap info structs packed without padding, plus
 * callback delegates for page setup and layer image creation, and enums for the editor's active
 * drawing job and interface language.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MyGraphics;
namespace SP_Editor
{
    /// <summary>
    /// Pack = 1 keeps fields at consecutive byte offsets, so this header spans 2+4+2+2+4 = 14 bytes
    /// with no alignment gaps.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    unsafe public struct tagBITMAPFILEHEADER{
        public Int16 bfType;
        public Int32 bfSize;
        public Int16 bfReserved1;
        public Int16 bfReserved2;
        public Int32 bfOffBits;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    unsafe public struct tagRGBQUAD
    {
        /// <summary>
        /// Channel order is blue, green, red, then reserved, four bytes in all.
        /// </summary>
        public Byte rgbBlue;
        public Byte rgbGreen;
        public Byte rgbRed;
        public Byte rgbReserved;
    }
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    unsafe public struct tagBITMAPINFO
    {
        public tagBITMAPINFOHEADER bmiHeader;
        /// <summary>
        /// Declared as a single colour entry, not an array.
        /// </summary>
        public tagRGBQUAD bmiColors;
    }
  

    /// <summary>
    /// PageSetup 执行后的回调函数
    /// </summary>
    /// <param name="pgSetup"></param>
    /// <param name="pgPaths"></param>
    /// <param name="bPrintDirection">正确打印方向</param>
    /// <param name="pfPaintMargin"></param>
    public delegate void PageSetupCallBackHandler(PageSetup.PageSetupInfo pgSetup, ref List<System.Drawing.Drawing2D.GraphicsPath> pgPaths,ref bool bPrintDirection, ref System.Drawing.PointF pfPaintMargin);
    /// <summary>
    /// 图层生成后的回调函数
    /// </summary>
    /// <param name="ls">图像链表</param>
    public delegate void ImageCreatedCallBackHandler(List<System.Drawing.Image> ls);
    /// <summary>
    /// None is 0 and the rest count up implicitly, so Select is 1 and Polygon is 10.
    /// </summary>
    public enum CurrentJobs : uint
    {
        None = 0,
        Select,//选择物体
        Move,//移动图形片段
        Size,//调整大小
        Rotate,//旋转
        DrawLine,//划直线
        Rectangle,//划矩形
        Text,//划文本
        Ellipse,//划椭圆
        FreeLine,//自由线条
        Polygon,//任意多边形
    }
    public enum LanguageDef:int
    {
        LAN_EN=0,//英文
        LAN_CHS=1,//中文
    }
}
