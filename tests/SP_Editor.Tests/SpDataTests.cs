/*
 * Checks that shape paths saved by MyGraphicsPath and MyGraphicsPath2 load back in the form the
 * controller expects. A rectangle at (30, 40) comes back at the origin from the first format. The
 * second format keeps (30, 40) as Offset and restores it in TranslatedPath. The formats cannot be
 * read in place of each other, and a failed save throws.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using SPDATA;
using Xunit;

namespace SP_Editor.Tests
{
	public class SpDataTests
	{
		[Fact]
		public void PathsRoundTripInTheFormsTheControllerReads()
		{
			GraphicsPath gp = new GraphicsPath();
			gp.AddRectangle(new RectangleF(30, 40, 10, 5));
			// Both temp files already exist on disk; the finally block removes them even when an
			// assertion fails.
			string f1 = Path.GetTempFileName(), f2 = Path.GetTempFileName();
			try
			{
				new MyGraphicsPath(gp).Serialize(f1);
				using (FileStream s = File.OpenRead(f1))
					Assert.Equal(new RectangleF(0, 0, 10, 5), new MyGraphicsPath(s).GPath.GetBounds());

				new MyGraphicsPath2(gp).Serialize(f2);
				MyGraphicsPath2 p2 = new MyGraphicsPath2(f2);
				Assert.Equal(new PointF(30, 40), p2.Offset);
				Assert.Equal(new RectangleF(30, 40, 10, 5), p2.TranslatedPath.GetBounds());

				// The v2 format starts with the offset, which MyGraphicsPath does not expect.
				using (FileStream s = File.OpenRead(f2))
					Assert.Equal(0, new MyGraphicsPath(s).GPath.PointCount);

				// A save that fails reaches the caller.
				string strMissing = Path.Combine(f1 + ".dir", "shape.dat");
				// f1 is a file, so no directory named f1 plus ".dir" exists, and writing inside it
				// must throw.
				Assert.ThrowsAny<IOException>(() => new MyGraphicsPath(gp).Serialize(strMissing));
				Assert.ThrowsAny<IOException>(() => new MyGraphicsPath2(gp).Serialize(strMissing));
			}
			finally { File.Delete(f1); File.Delete(f2); }
		}
	}
}
