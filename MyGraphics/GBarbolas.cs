/*
 * Defines a serializable sign shape with the Barbolas object ID that stores a GraphicsPath with
 * its fill mode, points and type bytes. Copy builds a new instance through the path constructor,
 * then gives it its own copies of these point and type arrays.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
    [Serializable()]
    public class GBarbolas : GSigns
    {
        
        public GBarbolas()
		{
            _nID = ObjectIDs.Barbolas;
		}

        public GBarbolas(string strGroupName, string strItemName, GraphicsPath gp)
        {
            _nID = ObjectIDs.Barbolas;
            _strGroupName = strGroupName;
            _strItemName = strItemName;
            _gpGPath = gp;
            // If gp is null or reading it throws, the exception is swallowed and this constructor
            // sets no path data.
            try
            {
                _fillMode = gp.FillMode;
                _pfPathPoints = gp.PathPoints;
                _btPathTypes = gp.PathTypes;
            }
            catch { }
        }

        #region Method

        public override GBase Copy()
        {
            GBarbolas gSign = new GBarbolas(_strGroupName, _strItemName, _gpGPath);
            gSign._pfLocation = _pfLocation;
            gSign._sfSize = _sfSize;

            // Separate arrays keep later point edits from reaching the other object, though both
            // share one GraphicsPath reference.
            gSign._pfPathPoints = new PointF[_pfPathPoints.Length];
            for (int i = 0; i < _pfPathPoints.Length; i++)
            {
                gSign._pfPathPoints[i] = _pfPathPoints[i];
            }

            gSign._btPathTypes = new byte[_btPathTypes.Length];
            for (int i = 0; i < _btPathTypes.Length; i++)
            {
                gSign._btPathTypes[i] = _btPathTypes[i];
            }

            return gSign;
        }
        /// <summary>
        /// Compares only Location and Size of the two arguments; path data and this instance are
        /// ignored.
        /// </summary>
        public bool MyEquals(GBarbolas bars, GBarbolas bars_b)
        {
            if (bars.Location != bars_b.Location ||
                bars.Size != bars_b.Size)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
