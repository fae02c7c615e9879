/*
 * Reads a BMP from a file or memory stream and turns its pixel data into a one-byte-per-pixel
 * black/white mask. Both readers marshal the raw file and info header bytes into structs, size the
 * pixel block with GetImageLength, seek to bfOffBits and read that block. Each group of three
 * bytes becomes one output byte: light pixels become 0 and dark ones 255. The file version closes
 * its stream and lets header errors propagate, while the stream version returns null on any
 * exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;

namespace SP_Editor
{
    public class bmphelper
    {
           public static byte[] GetImageData(String file)
           {
               return (byte[])ReadBmpFile(file);
           }


           public static byte[] ReadBmpFile(string filename)
           {
               //读取全部到内存
               byte[] buff= File.ReadAllBytes(filename);
               // Headers are read in sequence from the start of this stream, file header first,
               // then info header.
               FileStream fs = File.Open(filename, FileMode.Open);
               //读取文件头
               byte[] headbytes = new byte[Marshal.SizeOf(typeof(tagBITMAPFILEHEADER))];
               //读取信息头
               byte[] infobytes = new byte[Marshal.SizeOf(typeof(tagBITMAPINFOHEADER))];

               fs.Read(headbytes, 0, headbytes.Length);
               fs.Read(infobytes, 0, infobytes.Length);

               //转换为结构体;
               tagBITMAPFILEHEADER fileheader = (tagBITMAPFILEHEADER)BytesToStuct(headbytes, typeof(tagBITMAPFILEHEADER));
               tagBITMAPINFOHEADER infoheader = (tagBITMAPINFOHEADER)BytesToStuct(infobytes, typeof(tagBITMAPINFOHEADER));

               //计算bitmap数据信息
               int len;
               try
               {
                   // An invalid header throws InvalidDataException; the stream is closed before
                   // the exception is rethrown.
                   len = GetImageLength(fileheader, infoheader, fs.Length);
               }
               catch
               {
                   fs.Close();
                   throw;
               }
               byte[] imgbytes = new byte[len];

               //设置偏移位置
               fs.Seek(fileheader.bfOffBits, SeekOrigin.Begin);
               //从路径流中读取imgbytes大小的流到imgbytes中去.
               fs.Read(imgbytes, 0, imgbytes.Length);

               // One output byte per three input bytes, e.g. 960 bytes give 320.
               byte[] datas = new byte[len / 3];
               //拆分bitmap和灰度转化.  
               unsafe
               {
                   fixed (byte* p = &imgbytes[0])
                   {
                       //对bitmap重新安华
                       int j = 0;
                       // The loop advances by 3 in total: the i++ plus the i += 2. Each output
                       // pixel therefore reads B, G and R weighted by 0.114, 0.587 and 0.299. No
                       // input byte is skipped.
                       for (int i = 0; i + 2 < len; i++)
                       {
                           //灰度转化
                           byte gray = (byte)(imgbytes[i] * 0.114f + imgbytes[i + 1] * 0.587f + imgbytes[i + 2] * 0.299f);
                           //0 -255 的灰度阈值是128

                           if (gray > 128)
                           {
                               // Inverted threshold: B=G=R=200 weighs to about 200, which is above
                               // 128, so the output is 0; a pixel weighing 128 or less becomes
                               // 255.
                               gray = 0;
                           }
                           else
                           {
                               gray = 255;
                           }

                           datas[j] = gray;

                           i += 2;
                           j++;
                       }
                   }
               }
               fs.Close();

               return datas;
           }

           public static byte[] GetImageData(MemoryStream ms)
           {
               return (byte[])ReadBmpFile(ms);
           }

           /// <summary>
           /// Headers are read from the stream's current position, but the pixel block is located
           /// by seeking to bfOffBits from the beginning, so ms should be at position 0 when passed
           /// in.
           /// </summary>
           public static byte[] ReadBmpFile(MemoryStream ms)
           {
               try
               {
                   //读取文件头
                   byte[] headbytes = new byte[Marshal.SizeOf(typeof(tagBITMAPFILEHEADER))];
                   //读取信息头
                   byte[] infobytes = new byte[Marshal.SizeOf(typeof(tagBITMAPINFOHEADER))];

                   ms.Read(headbytes, 0, headbytes.Length);
                   ms.Read(infobytes, 0, infobytes.Length);

                   //转换为结构体;
                   tagBITMAPFILEHEADER fileheader = (tagBITMAPFILEHEADER)BytesToStuct(headbytes, typeof(tagBITMAPFILEHEADER));
                   tagBITMAPINFOHEADER infoheader = (tagBITMAPINFOHEADER)BytesToStuct(infobytes, typeof(tagBITMAPINFOHEADER));

                   //计算bitmap数据信息
                   int len = GetImageLength(fileheader, infoheader, ms.Length);
                   byte[] imgbytes = new byte[len];

                   //设置偏移位置
                   ms.Seek(fileheader.bfOffBits, SeekOrigin.Begin);
                   //从路径流中读取imgbytes大小的流到imgbytes中去.
                   ms.Read(imgbytes, 0, imgbytes.Length);

                   byte[] datas = new byte[len / 3];
                   //拆分bitmap和灰度转化.  
                   unsafe
                   {
                       fixed (byte* p = &imgbytes[0])
                       {
                           //对bitmap重新安华
                           int j = 0;
                           for (int i = 0; i + 2 < len; i++)
                           {
                               //灰度转化
                               byte gray = (byte)(imgbytes[i] * 0.114f + imgbytes[i + 1] * 0.587f + imgbytes[i + 2] * 0.299f);
                               //0 -255 的灰度阈值是128

                               if (gray > 128)
                               {
                                   gray = 0;
                               }
                               else
                               {
                                   gray = 255;
                               }

                               datas[j] = gray;

                               i += 2;
                               j++;
                           }
                       }
                   }

                   // The result has len / 3 bytes and carries no width, so a caller needs the
                   // bitmap width from elsewhere to split it into rows.
                   return datas;
               }
               catch
               {
                   return null;
               }
           }

           /// <summary>
           /// Bytes per row are rounded up to a multiple of four: width 10 at 24 bits gives (240 +
           /// 31) &gt;&gt; 5 &lt;&lt; 2 = 32.
           /// </summary>
           private static int GetImageLength(tagBITMAPFILEHEADER fileheader, tagBITMAPINFOHEADER infoheader, long streamLength)
           {
               long width = infoheader.biWidth;
               long height = infoheader.biHeight;
               long bitCount = infoheader.biBitCount;
               long offset = fileheader.bfOffBits;
               // Rejects non-positive sizes, more than 32 bits per pixel and an offset outside the
               // stream; a negative biHeight (a top-down bitmap) is rejected too.
               if (width <= 0 || height <= 0 || bitCount <= 0 || bitCount > 32 || offset < 0 || offset > streamLength)
                   throw new InvalidDataException("Invalid bitmap header.");
               long available = streamLength - offset;
               long m = (width * bitCount + 31) >> 5 << 2;   //byte per line;
               // Compares height with available / m instead of multiplying, so m * height is known
               // to fit in the bytes after the offset without overflow; e.g. 32-byte rows and 1000
               // available bytes allow at most 31 rows.
               if (m > available || height > available / m)
                   throw new InvalidDataException("Invalid bitmap header.");
               return (int)(m * height);
           }

           /// <summary>
           /// 字节数组转换为结构
           /// </summary>
           /// <param name="bytes"></param>
           /// <param name="type"></param>
           /// <returns></returns>
           public static Object BytesToStuct(Byte[] bytes, System.Type type)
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
