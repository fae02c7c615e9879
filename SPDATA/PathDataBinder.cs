/*
 * Lets BinaryFormatter create only the four types that path data is made of while reading; any
 * other type name stops the read.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;

namespace SPDATA
{
    internal sealed class PathDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Matches on the full type name alone; the assembly name is ignored.
            if (typeName == typeof(FillMode).FullName)
            {
                return typeof(FillMode);
            }
            if (typeName == typeof(PointF).FullName)
            {
                return typeof(PointF);
            }
            if (typeName == typeof(PointF[]).FullName)
            {
                return typeof(PointF[]);
            }
            if (typeName == typeof(byte[]).FullName)
            {
                return typeof(byte[]);
            }

            // The readers catch this and log it, leaving any fields read so far in place.
            throw new SerializationException("Unexpected type in path data: " + typeName);
        }
    }
}
