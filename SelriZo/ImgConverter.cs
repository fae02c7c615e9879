using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

namespace SelriZo
{
    // http://support.microsoft.com/kb/323166

    public class ImgConverter
    {
        #region 自定义结构体
        // http://msdn.microsoft.com/en-us/library/ms532510
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagBITMAPFILEHEADER
        {
            /// <summary>
            /// 位图文件的类型，必须为“BM”(0x4d42)。
            /// </summary>
            public short bfType;
            /// <summary>
            /// 位图文件的大小，以字节为单位。
            /// </summary>
            public int bfSize;
            /// <summary>
            /// 位图文件保留字，必须为0。
            /// </summary>
            public short bfReserved1;
            /// <summary>
            /// 位图文件保留字，必须为0。
            /// </summary>
            public short bfReserved2;
            /// <summary>
            /// 位图数据的起始位置，以相对于位图文件头的偏移量表示，以字节为单位。
            /// </summary>
            public int bfOffBits;
        }

        // http://msdn.microsoft.com/en-us/library/ms532290(VS.85).aspx
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagBITMAPINFOHEADER
        {
            /// <summary>
            /// 本结构所占用字节数。
            /// </summary>
            public int biSize;
            /// <summary>
            /// 位图的宽度，以像素为单位。
            /// </summary>
            public int biWidth;
            /// <summary>
            /// 位图的高度，以像素为单位。
            /// </summary>
            public int biHeight;
            /// <summary>
            /// 目标设备的级别，必须为1。
            /// </summary>
            public short biPlanes;
            /// <summary>
            /// 每个像素所需的位数，必须是1(双色), 
            /// 4(16色)，8(256色)， 16(高彩色), 
            /// 24(真彩色)或32之一。
            /// </summary>
            public short biBitCount;
            /// <summary>
            /// 位图压缩类型，必须是 0(不压缩), 
            /// 1(BI_RLE8压缩类型)或2(BI_RLE4压缩类型)之一。
            /// </summary>
            public int biCompression;
            /// <summary>
            /// 位图的大小(其中包括了为了补齐行数是4的倍数而添加的空字符)，以字节为单位。
            /// </summary>
            public int biSizeImage;
            /// <summary>
            /// 位图水平分辨率，每米像素数。
            /// </summary>
            public int biXPelsPerMeter;
            /// <summary>
            /// 位图垂直分辨率，每米像素数。
            /// </summary>
            public int biYPelsPerMeter;

            /// <summary>
            /// 位图实际使用的颜色表中的颜色数（利用率）
            /// </summary>
            public int biClrUsed;
            /// <summary>
            /// 位图显示过程中重要的颜色数（可省略）
            /// </summary>
            public int biClrImportant;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagBITMAPINFO
        {
            public tagBITMAPINFOHEADER bmiHeader;
            public tagRGBQUAD bmiColors;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct tagRGBQUAD
        {
            public byte rgbBlue;
            public byte rgbGreen;
            public byte rgbRed;
            public byte rgbReserved;
        }

        public tagBITMAPFILEHEADER FileHeader
        {
            get { return _tagFileHeader; }
        }

        public tagBITMAPINFOHEADER InfoHeader
        {
            get { return _tagInfoHeader; }
        }

        private tagBITMAPFILEHEADER _tagFileHeader = new tagBITMAPFILEHEADER();
        private tagBITMAPINFOHEADER _tagInfoHeader = new tagBITMAPINFOHEADER();
        private Size _szBmp = new Size();
        private int _nStride = 0;
        #endregion //自定义结构体

        [DllImport("kernel32.dll", EntryPoint = "LocalAlloc")]
        public static extern IntPtr LocalAlloc(int flags, int size);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree")]
        public static extern IntPtr LocalFree(IntPtr memBlock);

        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern unsafe void CopyMemory(byte* dst, byte* src, int count);
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern unsafe void CopyMemory(byte* dst, IntPtr src, int count);
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern unsafe void CopyMemory(byte* dst, byte[] src, int count);

        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern int BitBlt
            (
            IntPtr hdcDest, // handle to destination DC
            int nXDest, // x-coord of destination upper-left corner
            int nYDest, // y-coord of destination upper-left corner
            int nWidth, // width of destination rectangle
            int nHeight, // height of destination rectangle
            IntPtr hdcSrc, // handle to source DC
            int nXSrc, // x-coordinate of source upper-left corner
            int nYSrc, // y-coordinate of source upper-left corner
            uint dwRop // raster operation code
            );
        /// <summary>
        /// These are raster operation codes for BitBlt: SRCAND combines source and destination with
        /// AND, and SRCINVERT combines them with XOR.
        /// </summary>
        public const uint SRCAND = ((uint)0x008800C6); /* dest = source AND dest */
        public const uint SRCINVERT = ((uint)0x00660046); /* dest = source XOR dest */

        private string _strImgPath = "";
        private FileStream _fsImg = null;

        public ImgConverter()
        {
        }

        public void SetImg(Bitmap bmp)
        {
            // The previous image's stream must be closed first, or deleting its file below would
            // fail while it is still open.
            if (_fsImg != null)
            {
                _fsImg.Close();
                _fsImg = null;
            }

            _szBmp = bmp.Size;

            // GetBytes reads three colour bytes a pixel, so indexed, 32-bit and other images are
            // saved as 24-bit ones.
            if (bmp.PixelFormat != PixelFormat.Format24bppRgb)
            {
                Bitmap bmp24 = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(bmp24))
                {
                    g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                }
                bmp.Dispose();
                bmp = bmp24;
            }

            if (_strImgPath != "" && File.Exists(_strImgPath))
            {
                File.Delete(_strImgPath);
                _strImgPath = "";
            }
            // The file name has one-second resolution, so two images set within the same second
            // share a path.
            _strImgPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\" + DateTime.Now.ToString("yyMMddHHmmss") + ".bmp";
            bmp.Save(_strImgPath, ImageFormat.Bmp);
            Application.DoEvents();
            // The stream stays open for later GetBytes calls. FileShare.None keeps other processes
            // from opening the file meanwhile.
            _fsImg = File.Open(_strImgPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);

            byte[] byte1 = new byte[Marshal.SizeOf(_tagFileHeader)];
            byte[] byte2 = new byte[Marshal.SizeOf(_tagInfoHeader)];

            // The file header and info header are read back to back from the start of the file.
            // With Pack = 1 they take 14 and 40 bytes.
            _fsImg.Read(byte1, 0, byte1.Length);
            _fsImg.Read(byte2, 0, byte2.Length);

            // BytesToStuct returns null when too few bytes were read. Casting that null to the
            // struct type throws.
            _tagFileHeader = (tagBITMAPFILEHEADER)BytesToStuct(byte1, typeof(tagBITMAPFILEHEADER));
            _tagInfoHeader = (tagBITMAPINFOHEADER)BytesToStuct(byte2, typeof(tagBITMAPINFOHEADER));

            // By now the image is 24-bit, so the first case sets the stride.
            switch (bmp.PixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                    // Each stored row is padded to a multiple of 4 bytes. For example, width 10 at
                    // 24 bits gives (240 + 31) / 32 * 4 = 32 bytes per row.
                    _nStride = (_tagInfoHeader.biWidth * _tagInfoHeader.biBitCount + 31) / 32 * 4;
                    break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format32bppArgb:
                    _nStride = (_tagInfoHeader.biWidth * _tagInfoHeader.biBitCount + 31) / 32 * 4;
                    break;
                default:
                    break;
            }
            try
            {
                // The caller's bitmap, or the 24-bit copy that replaced it, is disposed here, so
                // the caller's must not be used after SetImg returns.
                bmp.Dispose();
            }
            catch
            {
            }
        }
        //注意关闭文件！
        ~ImgConverter()
        {
            // This runs only if the object is collected without Dispose having been called first.
            if (_fsImg != null)
            {
                _fsImg.Close();
                _fsImg = null;
            }

            if (_strImgPath != "" && File.Exists(_strImgPath))
            {
                File.Delete(_strImgPath);
                _strImgPath = "";
            }
        }
        /// <summary>
        /// This does the same cleanup as the finalizer. Calling it releases the file lock and
        /// removes the temporary file without waiting for garbage collection.
        /// </summary>
        public void Dispose()
        {
            if (_fsImg != null)
            {
                _fsImg.Close();
                _fsImg = null;
            }

            if (_strImgPath != "" && File.Exists(_strImgPath))
            {
                File.Delete(_strImgPath);
                _strImgPath = "";
            }
        }

        /// <summary>
        /// 获得图像数据
        /// </summary>
        /// <param name="threshold">阈值</param>
        /// <param name="nIndex">起始行</param>
        /// <param name="nCnt">行数</param>
        /// <returns></returns>
        public byte[] GetBytes(int threshold, int nIndex, int nCnt)
        {
            // This caps the count at the Height - nIndex rows left. For example, height 100, start
            // 90 and 20 rows asked for give 10 rows. A start at or past the height gives zero or a
            // negative count, and a negative count makes the array allocation throw.
            nCnt = Math.Min(_szBmp.Height - nIndex, nCnt);
            // Each output row is rounded up to whole bytes. For example, width 10 gives 2 bytes
            // per row.
            int nByteWidth = (_szBmp.Width + 7) / 8;
            byte[] byteRetn = new byte[nByteWidth * nCnt];

            if (byteRetn == null || byteRetn.Length != (nByteWidth * nCnt))
            {
                return null;
            }

            byte[] ImageBits = new byte[_nStride * nCnt];
            try
            {
                // Rows are addressed in the order they are stored after bfOffBits. When biHeight
                // is positive, the bitmap is bottom-up, so row 0 here is the bottom row of the
                // picture.
                _fsImg.Seek(_tagFileHeader.bfOffBits + _nStride * nIndex, SeekOrigin.Begin);
                _fsImg.Read(ImageBits, 0, ImageBits.Length);
            }
            catch
            {
                return null;
            }

            int nGray = 0;
            for (int i = 0; i < nCnt; i++)
            {
                for (int j = 0; j < _szBmp.Width; j++)
                {
                    // Each pixel is read as 3 consecutive bytes, stored blue, green, red. The weights
                    // add up to 1.0, so the result stays within 0..255.
                    nGray = (int)(0.11 * ImageBits[i * _nStride + 3 * j] + 0.59 * ImageBits[i * _nStride + 3 * j + 1] + 0.30 * ImageBits[i * _nStride + 3 * j + 2]);
                    // Pixels darker than the threshold become dots. A threshold of 0 sets no dots,
                    // and 256 sets every dot.
                    if (nGray < threshold)
                    {
                        // Eight dots are packed per byte, with the lowest bit as the leftmost
                        // pixel. For example, j = 10 sets byte 1, bit 2 (value 4).
                        byteRetn[i * nByteWidth + j / 8] |= (byte)(1 << (j % 8));
                    }
                }
            }
            return byteRetn;
        }

        public byte[] GetBytes(Color clr, int nIndex, int nCnt)
        {
            nCnt = Math.Min(_szBmp.Height - nIndex, nCnt);
            int nByteWidth = (_szBmp.Width + 7) / 8;
            byte[] byteRetn = new byte[nByteWidth * nCnt];

            if (byteRetn == null || byteRetn.Length != (nByteWidth * nCnt))
            {
                return null;
            }

            byte[] ImageBits = new byte[_nStride * nCnt];
            try
            {
                _fsImg.Seek(_tagFileHeader.bfOffBits + _nStride * nIndex, SeekOrigin.Begin);
                _fsImg.Read(ImageBits, 0, ImageBits.Length);
            }
            catch
            {
                return null;
            }

            for (int i = 0; i < nCnt; i++)
            {
                for (int j = 0; j < _szBmp.Width; j++)
                {
                    // A dot is set only on an exact match. In the file the bytes run blue, green,
                    // red, so they are compared in that order.
                    if (ImageBits[i * _nStride + 3 * j] == clr.B && ImageBits[i * _nStride + 3 * j + 1] == clr.G && ImageBits[i * _nStride + 3 * j + 2] == clr.R)
                    {
                        byteRetn[i * nByteWidth + j / 8] |= (byte)(1 << (j % 8));
                    }
                }
            }
            return byteRetn;
        }

        /// <summary>
        /// The bytes are copied into an unmanaged buffer of the struct's size, and the struct is
        /// then built from that buffer. Extra bytes beyond the struct's size are ignored.
        /// </summary>
        public static object BytesToStuct(byte[] bytes, Type type)
        {
            //得到结构体的大小
            int size = Marshal.SizeOf(type);
            //byte数组长度小于结构体的大小
            if (size > bytes.Length)
            {
                //返回空
                return null;
            }
            //分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷贝到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size);
            //将内存空间转换为目标结构体
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间
            Marshal.FreeHGlobal(structPtr);
            //返回结构体
            return obj;
        }
    }
}
