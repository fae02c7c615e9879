using System.Drawing;

namespace PrintingControlInfo
{
    ///<summary>
    ///页面点阵信息. Sizes are in dots; PrintInfo fills the fields.
    ///</summary>
    public class PageInfo
    {
        //页面大小(点): Width 沿长度方向, Height 沿宽度方向
        public Size PageSize = new Size(0, 0);
        //页面在打印头上的偏移(点)
        public Point Offset = new Point(0, 0);
        //列数(沿长度方向)
        public int ColumnCount = 0;
        //每列点数
        public int PointPerLine = 0;
        //总点数
        public int PointCount = 0;
        //缓冲区大小(字节, 每列 PrintInfo.COLUMN_SIZE 字节)
        public int BufferSize = 0;
        //宽度类型(打印机宽度代码)
        public int WidthType = 0;
    }
}
