/*
 * Plain data records for a line, an ellipse and a rectangle, each with a fixed nID, WndAPI point
 * or size fields, and a width defaulting to 1.
 */
namespace MyGraphics
{
    public class OLine
    {
        public int nID = 1;
        public WndAPI.POINT Point1;
        public WndAPI.POINT Point2;
        public int nWidth = 1;
    }

    public class OEllipse
    {
        public int nID = 8;
        public WndAPI.POINT Center;
        public int CX;
        public int CY;
        public int nWidth = 1;
    }

    public class ORectalge
    {
        public int nID = 7;
        public WndAPI.POINT Location;
        public WndAPI.SIZE Size;
        public int nWidth = 1;
    }
}
