/*
 * Holds numeric type codes for drawing objects, with a helper that turns a code into bytes, plus
 * field-only classes that describe a line, an ellipse and a rectangle through WndAPI point and
 * size values.
 */
using System;
using System.Drawing;
using WndAPI;

namespace MyGraphics
{
	#region GRAPHICS OBJECT CONSTANTS
	public class ID
	{
			/// <summary>
			/// The high byte names the object kind; the three text codes share high byte 0x04 and
			/// differ in the low byte.
			/// </summary>
			public const UInt16 LINE				= 256;			//0x0100
			public const UInt16 RECTANGLE		= 512;			//0x0200
			public const UInt16 ELLIPSE			= 768;			//0x0300
			public const UInt16 TEXT				= 1024;			//0x0400
			public const UInt16 TEXT_FONT		= 1025;			//0x0401
			public const UInt16 TEXT_ROW		= 1026;			//0x0402
		
		#region Function
		public static byte[] ToByte(UInt16 id)
		{
			// Byte order follows the machine's endianness, so on a little-endian machine LINE
			// (256) becomes {0x00, 0x01}.
			return BitConverter.GetBytes(id);
		}
		#endregion
	}
	#endregion 

	#region GRAPHICS CLASS
		#region Line
		public class OLine
		{
			public int nID				= 1;
			
			/// <summary>
			/// Field initializers run per instance, so each line gets its own pair of default
			/// points.
			/// </summary>
			public WndAPI.POINT Point1	=(new WndAPI.POINT());
			public WndAPI.POINT Point2	=(new WndAPI.POINT());

			public int nWidth			= 1;
		}
		#endregion
		#region Ellipse
		public class OEllipse
		{
			public int nID				= 8;

			public WndAPI.POINT Center	=(new WndAPI.POINT());
			
			public int CX				=0;
			public int CY				=0;

			public int nWidth			=1;
		}
		#endregion
		#region Rectangle
		public class ORectalge
		{
			public int nID				= 7;
		
			public WndAPI.POINT Location=(new WndAPI.POINT());
			public WndAPI.SIZE Size		= (new WndAPI.SIZE());

			public int nWidth			=1;
		}
		#endregion
	#endregion

	#region GraphicsConvertor
	public class GraphicsConvertor
	{
		public static byte[] ToObject(GBase gb)
		{
			return null;
		}
	}
	#endregion
}
