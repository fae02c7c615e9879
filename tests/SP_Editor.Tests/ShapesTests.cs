/*
 * Builds a page of shapes the way the editor's tools do. It then checks hit testing, dragging and
 * handle resizing, and a binary-serialized round trip of the page list in the editor's file
 * layout. Hit mirrors how the main form picks items, so list order decides which item wins where
 * shapes overlap.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BarCodeSet;
using MyGraphics;
using Xunit;

namespace SP_Editor.Tests
{
	public class ShapesTests
	{
		// A page with a rectangle, an ellipse, a line and a barcode, made as frmMain's tools make them.
		static GPageItem MakePage()
		{
			GPageItem page = new GPageItem();
			GRectangle rect = new GRectangle();
			rect.Position = new PointF(100, 20);
			rect.Size = new SizeF(60, 30);
			GEllipse ellipse = new GEllipse();
			ellipse.Position = new PointF(200, 20);
			ellipse.Size = new SizeF(40, 40);
			Line line = new Line();
			line.FirstPoint = new Point(300, 20);
			line.SecondPoint = new Point(360, 50);
			BarCode barcode = new BarCode();
			barcode.Symbology = BarCodeSymbology.Code128;
			barcode.CodeData = "SP-01";
			// PrepareDatas must succeed for the Code128 data before the barcode is placed on the
			// page.
			Assert.True(barcode.PrepareDatas());
			barcode.Position = new PointF(400, 10);
			foreach (GBase item in new GBase[] { rect, ellipse, line, barcode })
			{
				// Unselected items are hit on their bodies or outlines only. Selecting one later
				// turns its handles into hit targets with their own numbers.
				item.IsSelected = false;
				page.GraphicsItems.Add(item);
			}
			return page;
		}

		// As frmMain picks the item under the mouse: the first one whose hit test is not -1.
		static GBase Hit(GPageItem page, int x, int y)
		{
			foreach (GBase item in page.GraphicsItems)
			{
				if (item.HitTest(new Point(x, y)) != -1)
					return item;
			}
			return null;
		}

		[Fact]
		public void HitMoveAndResize()
		{
			GPageItem page = MakePage();
			GRectangle rect = (GRectangle)page.GraphicsItems[0];
			// 100, 35 is on the left edge of the rectangle spanning x 100-160 and y 20-50.
			Assert.Same(rect, Hit(page, 100, 35));
			// An unfilled rectangle is hit on its outline only.
			Assert.Null(Hit(page, 130, 35));
			// 200, 40 is the leftmost point of the 40 x 40 ellipse's outline.
			Assert.Same(page.GraphicsItems[1], Hit(page, 200, 40));
			// 330, 35 is the midpoint of the line from 300, 20 to 360, 50.
			Assert.Same(page.GraphicsItems[2], Hit(page, 330, 35));
			Assert.Same(page.GraphicsItems[3], Hit(page, 420, 30));

			// EndDrag shifts the position by the offsets: 100 + 15 and 20 + 5.
			rect.EndDrag(15, 5);
			Assert.Equal(new PointF(115, 25), rect.Position);
			Assert.Same(rect, Hit(page, 115, 40));
			Assert.Null(Hit(page, 100, 35));

			// Selected, the bottom-right handle resizes it.
			rect.IsSelected = true;
			// Handle 3 sits at the bottom-right corner: 115 + 60 = 175 and 25 + 30 = 55.
			Assert.Equal(3, rect.HitTest(new Point(175, 55)));
			// The bottom-right handle grows the size by the offsets, 60 + 10 and 30 + 20, and
			// keeps the top-left position.
			rect.EndSize(10, 20, 3, Keys.None);
			Assert.Equal(new SizeF(70, 50), rect.Size);
			Assert.Equal(new PointF(115, 25), rect.Position);
			// With Shift held, the bottom edge handle still resizes it.
			rect.EndSize(0, 10, 7, Keys.ShiftKey);
			Assert.Equal(new SizeF(70, 60), rect.Size);
		}

		[Fact]
		public void PageListRoundTripsAsATpsFile()
		{
			GPageItem page = MakePage();
			GImage image = new GImage();
			image.Image = new Bitmap(3, 2);
			image.Location = new PointF(10, 5);
			image.Size = new SizeF(30, 20);
			page.GraphicsItems.Add(image);
			// A free line in a compound (two-band) line style.
			GraphicsPath gpFree = new GraphicsPath();
			gpFree.AddLine(10, 60, 50, 80);
			GFreeLine free = new GFreeLine(gpFree);
			LineProperties lp = free.LineProperty;
			lp._nCompoundArrayIndex = 1;
			lp._fWidth = 4;
			free.LineProperty = lp;
			page.GraphicsItems.Add(free);
			BarCode barcode = (BarCode)page.GraphicsItems[3];
			ArrayList pages = new ArrayList();
			pages.Add(page);

			// frmMain's SaveFile writes the file id, the version and the page list.
			MemoryStream stream = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			// Deserialize must read the three objects back in the same order they were written.
			formatter.Serialize(stream, "id");
			formatter.Serialize(stream, 1.0f);
			formatter.Serialize(stream, pages);
			stream.Position = 0;
			Assert.Equal("id", formatter.Deserialize(stream));
			Assert.Equal(1.0f, formatter.Deserialize(stream));
			ArrayList loaded = (ArrayList)formatter.Deserialize(stream);
			GPageItem copy = (GPageItem)loaded[0];
			// OnReload runs on the loaded page before its items are checked.
			copy.OnReload();

			Assert.Equal(6, copy.GraphicsItems.Count);
			Assert.Equal(new PointF(100, 20), ((GRectangle)copy.GraphicsItems[0]).Position);
			Assert.Equal(new SizeF(40, 40), ((GEllipse)copy.GraphicsItems[1]).Size);
			Assert.Equal(new Point(360, 50), ((Line)copy.GraphicsItems[2]).SecondPoint);
			BarCode barcodeCopy = (BarCode)copy.GraphicsItems[3];
			Assert.Equal(BarCodeSymbology.Code128, barcodeCopy.Symbology);
			Assert.Equal("SP-01", barcodeCopy.DisplayText);
			// Equal width and bound show that the barcode's geometry is rebuilt from its saved
			// data.
			Assert.Equal(barcode.Width, barcodeCopy.Width);
			Assert.Equal(barcode.GetBound(), barcodeCopy.GetBound());
			GImage imageCopy = (GImage)copy.GraphicsItems[4];
			Assert.Equal(ObjectIDs.Image, imageCopy.ObjectID);
			Assert.Equal(new Size(3, 2), imageCopy.Image.Size);
			Assert.Equal(new RectangleF(10, 5, 30, 20), new RectangleF(imageCopy.Location, imageCopy.Size));
			// The compound-style free line must still draw after the round trip; any exception
			// fails the test.
			using (Bitmap bmp = new Bitmap(100, 100))
			using (Graphics g = Graphics.FromImage(bmp))
				((GBase)copy.GraphicsItems[5]).Draw(new Rectangle(0, 0, 100, 100), g);
		}
	}
}
