/*
 * Holds ushort type codes for shapes and text records, and turns a code into two bytes.
 */
using System;
using System.Text;

namespace MyGraphics
{
    public class ID
    {
        public const ushort LINE = 0x100;
        public const ushort RECTANGLE = 0x200;
        public const ushort ELLIPSE = 0x300;
        public const ushort TEXT = 0x400;
        public const ushort TEXT_FONT  = 0x401;
        public const ushort TEXT_ROW  = 0x402;

        /// <summary>
        /// BitConverter follows the machine byte order; on little-endian systems 0x200 gives bytes
        /// 0x00, 0x02.
        /// </summary>
        public static byte[] ToByte( ushort id )
        {
            return BitConverter.GetBytes( id );
        }
    }
}
