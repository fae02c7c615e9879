/*
 * Stores a shape as the three values GDI+ needs to rebuild it (fill mode, point array and
 * per-point type bytes) and writes or reads them as three consecutive BinaryFormatter records in
 * that fixed order. A source GraphicsPath is copied and shifted so its bounding box starts at
 * (0,0), which keeps its outline but drops its position. The usable GraphicsPath is cached in a
 * non-serialized field and rebuilt from the arrays when missing. Every reader must take the
 * records in the order Serialize writes them, and read failures are printed and swallowed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Binary;

namespace SPDATA
{
    [Serializable()]
    public class MyGraphicsPath
    {
        private FillMode _fillMode = FillMode.Alternate;
        private PointF[] _pfPathPoints = null;
        private byte[] _btPathTypes = null;
        /// <summary>
        /// Cache built from the three fields above; it is left out of serialization so only the
        /// plain arrays are stored.
        /// </summary>
        [NonSerialized()] private GraphicsPath _gpGPath = null;

        public GraphicsPath GPath
        {
            get
            {
                // Built once, on first use; if the constructor throws, for instance because no
                // data was ever set, an empty path is cached in its place.
                if (_gpGPath == null)
                {
                    try
                    {
                        _gpGPath = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
                    }
                    catch
                    {
                        _gpGPath = new GraphicsPath();
                    }
                }

                return _gpGPath;
            }
        }

        public MyGraphicsPath()
        {
         
        }
        /// <summary>
        /// Clones so the caller's path stays unchanged, then translates by minus the bounds'
        /// top-left: with bounds at (10,20), point (12,25) moves to (2,5). A null argument leaves
        /// every field at its default.
        /// </summary>
        public MyGraphicsPath(GraphicsPath gp)
        {
            if (gp != null)
            {
                _gpGPath = (GraphicsPath)gp.Clone();
                RectangleF rec = gp.GetBounds();
                Matrix m = new Matrix();
                m.Translate(-rec.Left, -rec.Top);
                _gpGPath.Transform(m);

                // The arrays are read after the shift, so the stored data is the normalized shape.
                _fillMode = _gpGPath.FillMode;
                _pfPathPoints = _gpGPath.PathPoints;
                _btPathTypes = _gpGPath.PathTypes;
            }
        }
        /// <summary>
        /// Reads the same three records Serialize writes, in the same order, and PathDataBinder
        /// limits which types may be created.
        /// </summary>
        public MyGraphicsPath(Stream s)
        {
            try
            {
                BinaryFormatter obFormatter = new BinaryFormatter();
                obFormatter.Binder = new PathDataBinder();
                _fillMode = (FillMode)obFormatter.Deserialize(s);
                _pfPathPoints = (PointF[])obFormatter.Deserialize(s);
                _btPathTypes = (byte[])obFormatter.Deserialize(s);
                _gpGPath = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Unlike the readers, this method logs a failure and then rethrows it to the caller.
        /// </summary>
        public void Serialize(string strFileName)
        {
            try
            {
                FileStream fStream = new FileStream(strFileName, FileMode.OpenOrCreate);

                BinaryFormatter obFormatter = new BinaryFormatter();
                obFormatter.Serialize(fStream, _fillMode);
                obFormatter.Serialize(fStream, _pfPathPoints);
                obFormatter.Serialize(fStream, _btPathTypes);
                fStream.Flush();
                fStream.Close();

            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
        }
        public void DeSerialize(string strFileName)
        {
            try
            {
                using (FileStream fStream = new FileStream(strFileName, FileMode.OpenOrCreate))
                {
                    BinaryFormatter obFormatter = new BinaryFormatter();
                    obFormatter.Binder = new PathDataBinder();
                    _fillMode = (FillMode)obFormatter.Deserialize(fStream);
                    _pfPathPoints = (PointF[])obFormatter.Deserialize(fStream);
                    _btPathTypes = (byte[])obFormatter.Deserialize(fStream);
                    fStream.Close();
                }
                _gpGPath = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
             
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }
        public void DeSerialize(Stream s)
        {
            try
            {
                BinaryFormatter obFormatter = new BinaryFormatter();
                obFormatter.Binder = new PathDataBinder();
                _fillMode = (FillMode)obFormatter.Deserialize(s);
                _pfPathPoints = (PointF[])obFormatter.Deserialize(s);
                _btPathTypes = (byte[])obFormatter.Deserialize(s);
                _gpGPath = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Builds a new path from the stored arrays on each call and leaves the cache alone.
        /// Scaling is about the origin, so (2,5) scaled by (2,3) becomes (4,15) and a normalized
        /// shape stays anchored at (0,0). There is no fallback here: a constructor failure
        /// propagates.
        /// </summary>
        public GraphicsPath Scale(float fScaleX, float fScaleY)
        {
            GraphicsPath gpScaledPath = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
            Matrix m = new Matrix();
            m.Scale(fScaleX, fScaleY);
            gpScaledPath.Transform(m);
            return gpScaledPath;
        }
    }
}
