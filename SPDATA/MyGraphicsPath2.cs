/*
 * Stores shapes the same normalized way as MyGraphicsPath, with one addition: the top-left corner
 * the source path had before normalizing is kept as an offset, so the shape can be put back where
 * it came from. The stream holds four BinaryFormatter records: the offset first, then fill mode,
 * points and types. Because of that leading record, data written by either class cannot be read by
 * the other. GPath gives the shape at the origin and caches it, while TranslatedPath and Scale
 * build fresh paths from the arrays on every call. Read failures are printed to the console and
 * swallowed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization.Formatters.Binary;

namespace SPDATA
{
    [Serializable()]
    public class MyGraphicsPath2
    {
        private FillMode _fillMode = FillMode.Alternate;
        private PointF[] _pfPathPoints = null;
        private byte[] _btPathTypes = null;
        [NonSerialized()]  private GraphicsPath _gpGPath = null;
        /// <summary>
        /// Top-left of the source path's bounds; it stays Empty when the object is built without a
        /// path.
        /// </summary>
        private PointF _pfOffset = PointF.Empty;

        public GraphicsPath GPath
        {
            get
            {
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
        public PointF Offset
        {
            get
            {
                return _pfOffset;
            }
        }

        /// <summary>
        /// Adds the offset back to the normalized points, undoing the constructor's shift: point
        /// (2,5) with offset (10,20) comes back as (12,25). The result is not cached, and any
        /// failure yields an empty path.
        /// </summary>
        public GraphicsPath TranslatedPath
        {
            get
            {
                try
                {
                    GraphicsPath gpTP = new GraphicsPath(_pfPathPoints, _btPathTypes, _fillMode);
                    Matrix m = new Matrix();
                    m.Translate(_pfOffset.X, _pfOffset.Y);
                    gpTP.Transform(m);
                    return gpTP;
                }
                catch
                {
                    return new GraphicsPath();
                }

            }
        }
        public MyGraphicsPath2()
        {
           
        }
        /// <summary>
        /// Normalizes like MyGraphicsPath but also records the bounds' location so TranslatedPath
        /// can restore it. With a null argument the offset stays Empty and the arrays stay null.
        /// </summary>
        public MyGraphicsPath2(GraphicsPath gp)
        {
            if (gp != null)
            {
                _gpGPath = (GraphicsPath)gp.Clone();
                RectangleF rec = gp.GetBounds();
                Matrix m = new Matrix();
                m.Translate(-rec.Left, -rec.Top);
                _gpGPath.Transform(m);
                _pfOffset = rec.Location;

                _fillMode = _gpGPath.FillMode;
                _pfPathPoints = _gpGPath.PathPoints;
                _btPathTypes = _gpGPath.PathTypes;
            }
        }
        /// <summary>
        /// Delegates to DeSerialize, so unreadable data leaves an object with no path data instead
        /// of throwing.
        /// </summary>
        public MyGraphicsPath2(string strFileName)
        {
            DeSerialize(strFileName);
        }

        /// <summary>
        /// The order of reads must match Serialize: offset, fill mode, points, types.
        /// </summary>
        public MyGraphicsPath2(Stream s)
        {
            try
            {
                BinaryFormatter obFormatter = new BinaryFormatter();
                obFormatter.Binder = new PathDataBinder();
                _pfOffset = (PointF)obFormatter.Deserialize(s);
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
        /// Writes the offset first, ahead of the three fields MyGraphicsPath also stores; errors
        /// are logged and rethrown.
        /// </summary>
        public void Serialize(string strFileName)
        {
            try
            {
                FileStream fStream = new FileStream(strFileName, FileMode.OpenOrCreate);

                BinaryFormatter obFormatter = new BinaryFormatter();
                obFormatter.Serialize(fStream, _pfOffset);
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
                // The path is rebuilt only after the using block has closed the file, from the
                // arrays just read.
                using (FileStream fStream = new FileStream(strFileName, FileMode.OpenOrCreate))
                {
                    BinaryFormatter obFormatter = new BinaryFormatter();
                    obFormatter.Binder = new PathDataBinder();
                    _pfOffset = (PointF)obFormatter.Deserialize(fStream);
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
                _pfOffset = (PointF)obFormatter.Deserialize(s);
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
        /// Scales the origin-anchored shape, not the translated one, so the offset is neither
        /// applied nor scaled. A constructor failure propagates to the caller.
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
