/*
 * A symbol variant that differs from GSigns by its object ID. Its constructors set that ID and
 * keep the path data. Copy builds a clone of the same type with the location, the size and fresh
 * copies of the point and type arrays.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
	/// <summary>
	/// GBarbolas 的摘要说明。
	/// </summary>
	[Serializable]
	public class GBarbolas:GSigns
	{
		public GBarbolas()
		{
			_nID = ObjectIDs.Barbolas;
		}

		/// <summary>
		/// 初始化这个符号
		/// </summary>
		/// <param name="strGroupName"></param>
		/// <param name="strItemName"></param>
		/// <param name="gp"></param>
		public GBarbolas(string strGroupName,string strItemName,GraphicsPath gp)
		{
			_nID           = ObjectIDs.Barbolas;
			_strGroupName  = strGroupName;
			_strItemName   = strItemName;
			_gpGPath       = gp;

			try
			{
				// If reading the path fails, for example when gp is null, the inherited defaults
				// stay: Alternate fill mode and null point and type arrays.
				_fillMode     = gp.FillMode;
				_pfPathPoints = gp.PathPoints;
				_btPathTypes  = gp.PathTypes;
			}
			catch { }
		}
		/// <summary>
		/// 法方继承 请求对当前图元进行拷贝
		/// </summary>
		/// <returns></returns>
		public override GBase Copy()
		{
			// The clone is built from the same GraphicsPath object, so both symbols share it; only
			// the arrays below are duplicated, element by element.
			GBarbolas bars=new GBarbolas(_strGroupName,_strItemName,_gpGPath);
			
			bars._pfLocation = _pfLocation;
			bars._sfSize     = _sfSize;

			bars._pfPathPoints= new PointF[_pfPathPoints.Length];

			for( int i=0 ; i<_pfPathPoints.Length ; i++ )
				bars._pfPathPoints[i] = _pfPathPoints[i];
			
			bars._btPathTypes = new byte[_btPathTypes.Length];

			for( int i=0 ; i<_btPathTypes.Length ; i++ )
				bars._btPathTypes[i] = _btPathTypes[i];

			return bars;
		}
		/// <summary>
		/// True when both arguments have equal location and size; the instance it is called on
		/// plays no part.
		/// </summary>
		public bool MyEquals(GBarbolas bars,GBarbolas bars_b)
		{
			if(!bars.Location.Equals(bars_b.Location)||!bars.Size.Equals(bars_b.Size))
			{
				return false;
			}
			else
				return true;
		}
	}
}
