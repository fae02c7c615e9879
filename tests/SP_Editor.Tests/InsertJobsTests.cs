/*
 * Drives frmMain's drawing tools and insert dialogs, then reads the resulting shapes, pictures,
 * clip art, portraits, symbols, frames and serial numbers back from its item and page lists. Mouse
 * input is sent by calling the view panel's handlers directly with the panel as sender. Drag sends
 * a press, four evenly spaced moves and a release, which gives tools that sample moves, like the
 * free line, something to follow. Dialogs are answered in order by the lambdas passed to Run. The
 * serial number tests check the list kept on the text, the static per-segment counts, and how
 * preview and print repeat a segment once per number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The Insert jobs and the serial numbers, through frmMain's handlers: shapes drawn with the
	/// mouse as the view panel raises its events, the select tool, the picture, clip art,
	/// portrait and symbol set dialogs, and the serial number list as preview and print count it.
	/// </summary>
	[Collection("frmMain")]
	public class InsertJobsTests
	{
		// A mouse event of the view panel at a panel point (zoom 1, not scrolled: view points).
		static void Mouse(frmMain main, string handler, MouseButtons button, Point pt, int clicks = 1)
		{
			// The point becomes a MouseEventArgs with no wheel delta, sent to the named handler
			// with pnlView as sender.
			Call(main, handler, Get(main, "pnlView"), new MouseEventArgs(button, clicks, pt.X, pt.Y, 0));
		}

		static void ClickAt(frmMain main, Point pt)
		{
			// This sends down and up at one point with no move between them, which a polygon takes
			// as one vertex.
			Mouse(main, "pnlView_MouseDown", MouseButtons.Left, pt);
			Mouse(main, "pnlView_MouseUp", MouseButtons.Left, pt);
		}

		// A left-button drag, with the moves between.
		static void Drag(frmMain main, Point from, Point to)
		{
			Mouse(main, "pnlView_MouseDown", MouseButtons.Left, from);
			// The moves go in four steps. From (0,0) to (40,20) they land at (10,5), (20,10),
			// (30,15) and (40,20), with integer division rounding each toward zero.
			for (int i = 1; i <= 4; i++)
				Mouse(main, "pnlView_MouseMove", MouseButtons.Left, new Point(from.X + (to.X - from.X) * i / 4, from.Y + (to.Y - from.Y) * i / 4));
			Mouse(main, "pnlView_MouseUp", MouseButtons.Left, to);
		}

		static void DoubleClickAt(frmMain main, Point pt)
		{
			// This reproduces a double click as the panel receives it: down, the double click
			// event, then up, all with a click count of 2.
			Mouse(main, "pnlView_MouseDown", MouseButtons.Left, pt, 2);
			Mouse(main, "pnlView_MouseDoubleClick", MouseButtons.Left, pt, 2);
			Mouse(main, "pnlView_MouseUp", MouseButtons.Left, pt, 2);
		}

		static ArrayList Items(frmMain main)
		{
			return (ArrayList)Get(main, "_gItems");
		}

		static ToolStripButton Tool(frmMain main, string name)
		{
			return Ctl<ToolStripButton>(main, name);
		}

		// A point 10 right of and 5 below the top left of the first segment's valid area.
		static Point Origin(frmMain main)
		{
			RectangleF rc = Page(main, 0).PageValidRect;
			// Rounding gives whole pixel points, so shapes start exactly where the tests assert.
			return Point.Round(new PointF(rc.X + 10, rc.Y + 5));
		}

		[Fact]
		public void ShapeToolsDrawWithTheMouse()
		{
			frmMain main = NewMain();
			try
			{
				Point p = Origin(main), q = new Point(p.X + 40, p.Y + 20);
				Tool(main, "tsbToolsLine").PerformClick();
				// a drawing tool ends the text editing
				Assert.Null(Get(main, "_curGText"));
				Drag(main, p, q);
				Line line = Items(main).OfType<Line>().Single();
				Assert.Equal(p, line.FirstPoint);
				Assert.Equal(q, line.SecondPoint);
				// the tool is done after one shape, and the text box is back
				Assert.False(Tool(main, "tsbToolsLine").Checked);
				Assert.NotNull(Get(main, "_curGText"));

				Tool(main, "tsbToolsRectangle").PerformClick();
				Drag(main, p, q);
				GRectangle rect = Items(main).OfType<GRectangle>().Single();
				// The rectangle spans the drag, 40 by 20.
				Assert.Equal(new RectangleF(p, new SizeF(40, 20)), new RectangleF(rect.Position, rect.Size));
				Tool(main, "tsbToolsEllipse").PerformClick();
				// The ellipse is dragged backwards from q to p, yet it still starts at p with a
				// positive size.
				Drag(main, q, p);
				GEllipse ellipse = Items(main).OfType<GEllipse>().Single();
				Assert.Equal(new RectangleF(p, new SizeF(40, 20)), new RectangleF(ellipse.Position, ellipse.Size));

				// a free line runs through the points the mouse moved over
				Tool(main, "tsbToolsFreeLine").PerformClick();
				Drag(main, p, q);
				Rectangle b = Items(main).OfType<GFreeLine>().Single().GetBound();
				// The free line's bound must cover the moved-over points from (p+10, p+5) to q but
				// stay under 35 wide. So it follows the four moves, whose span is 30 wide.
				Assert.True(b.Contains(new Rectangle(p.X + 10, p.Y + 5, 30, 15)) && b.Width < 35, b.ToString());

				// a polygon takes a vertex per left click; the right click adds the last one
				Tool(main, "tsbToolsPolygon").PerformClick();
				foreach (Point v in new[] { p, new Point(p.X + 30, p.Y), q })
				{
					ClickAt(main, v);
					// Each click is followed by a buttonless move two units off the vertex.
					Mouse(main, "pnlView_MouseMove", MouseButtons.None, new Point(v.X + 2, v.Y + 2));
				}
				// The right click at (p.X, q.Y) adds the fourth vertex and ends the polygon. Its
				// bound then covers the 40 by 20 box but stays under 45 wide.
				Mouse(main, "pnlView_MouseDown", MouseButtons.Right, new Point(p.X, q.Y));
				b = Items(main).OfType<GPolygon>().Single().GetBound();
				Assert.True(b.Contains(new Rectangle(p, new Size(40, 20))) && b.Width < 45, b.ToString());
				Assert.False(Tool(main, "tsbToolsPolygon").Checked);
				Assert.Equal(CurrentJobs.None, Get(main, "_job"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SelectToolSelectsMovesAndResizesAShape()
		{
			frmMain main = NewMain();
			try
			{
				Point p = Origin(main);
				Tool(main, "tsbToolsRectangle").PerformClick();
				Drag(main, p, new Point(p.X + 40, p.Y + 20));
				GRectangle rect = Items(main).OfType<GRectangle>().Single();
				Tool(main, "tsbToolsSelect").PerformClick();
				Assert.Null(Get(main, "_curGText"));

				// a click on the outline selects it, a drag from there moves it
				ClickAt(main, new Point(p.X + 10, p.Y));
				Assert.True(rect.IsSelected);
				Drag(main, new Point(p.X + 10, p.Y), new Point(p.X + 30, p.Y + 5));
				// Dragging 20 right and 5 down moves the rectangle by that much and keeps its 40
				// by 20 size.
				Assert.Equal(new RectangleF(p.X + 20, p.Y + 5, 40, 20), new RectangleF(rect.Position, rect.Size));

				// the bottom right handle of the selected shape resizes it
				ClickAt(main, new Point(p.X + 30, p.Y + 5));
				Point corner = new Point(p.X + 60, p.Y + 25);
				// After the move, the bottom right corner is at (p+60, p+25), and HitTest reports
				// handle 3 there.
				Assert.Equal(3, rect.HitTest(corner));
				Drag(main, corner, new Point(corner.X + 20, corner.Y + 6));
				// Dragging that handle 20 right and 6 down grows the size to 60 by 26 while the
				// position stays fixed.
				Assert.Equal(new RectangleF(p.X + 20, p.Y + 5, 60, 26), new RectangleF(rect.Position, rect.Size));

				// a click on empty space drops the selection, a band around the shape selects it
				ClickAt(main, new Point(p.X + 150, p.Y + 2));
				Assert.False(rect.IsSelected);
				// The band from (p+15, p+1) to (p+90, p+35) encloses the resized rectangle, which
				// runs from (p+20, p+5) to (p+80, p+31).
				Drag(main, new Point(p.X + 15, p.Y + 1), new Point(p.X + 90, p.Y + 35));
				Assert.True(rect.IsSelected);
				Assert.Single((ArrayList)Get(main, "_selectedItems"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DoubleLineToolLaysTheTextOutInTwoRows()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Assert.Equal(1, gt.RowCount);
				// The handler is called directly. It lays the one-row text out as two rows and
				// checks the double-line button in place of the single-line one, leaving the
				// characters unchanged.
				Click(main, "tsbToolsDLText_Click");
				Assert.Equal(2, gt.RowCount);
				Assert.True(Tool(main, "tsbToolsDLText").Checked);
				Assert.False(Tool(main, "tsbToolsText").Checked);
				Assert.Equal("AB", gt.paragraphitem[0].ToString());
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PictureFileIsPlacedInTheValidArea()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_ins_" + Guid.NewGuid().ToString("N") + ".png");
			// A 30 by 20 PNG is written to a temporary file for the file dialog to pick, and
			// finally deletes it.
			using (Bitmap bmp = new Bitmap(30, 20))
				bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			frmMain main = NewMain();
			try
			{
				Assert.Empty(Run(main, "mniInsPicture_Click", PickFile(path)));
				GImage image = Items(main).OfType<GImage>().Single();
				Assert.Equal(new Size(30, 20), image.Image.Size);
				Assert.Equal(Page(main, 0).PageValidRect.Location, image.Location);
				// The width stays 30, and the height is capped at the valid area's height.
				Assert.Equal(new SizeF(30, Math.Min(20, Page(main, 0).PageValidSize.Height)), image.Size);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void ClipArtFitsTheSegmentAndOpensItsDialogOnDoubleClick()
		{
			frmMain main = NewMain();
			try
			{
				Assert.Empty(Run(main, "mniInsPicBarbolas_Click", f => Ctl<Button>(f, "btnOK").PerformClick()));
				GBarbolas art = Items(main).OfType<GBarbolas>().Single();
				float height = Page(main, 0).PageValidSize.Height;
				// 25 mm square, brought down to the segment's height
				Assert.Equal(new SizeF((int)(height - 0.5f), (int)(height - 0.5f)), art.Size);

				Click(main, "tsbToolsSelect_Click");
				// This point, 5 units inside the art's top left corner, serves both the selecting
				// click and the double click.
				Point c = Point.Round(new PointF(art.Location.X + 5, art.Location.Y + 5));
				ClickAt(main, c);
				float x = art.Location.X;
				// The double click opens frmInsPicBarbolas for the selected art. Raising nudX by 2
				// moves the art 8 along X.
				Assert.Empty(Run(() => DoubleClickAt(main, c), f =>
				{
					Assert.IsType<frmInsPicBarbolas>(f);
					Ctl<NumericUpDown>(f, "nudX").Value += 2;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				GBarbolas moved = Items(main).OfType<GBarbolas>().Single();
				// The art is replaced by a new object with the same group and item names, so it
				// has to be looked up in the list again.
				Assert.Equal(art.GroupName + art.ItemName, moved.GroupName + moved.ItemName);
				Assert.Equal(x + 8, moved.Location.X);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DoubleClickOpensTheDialogOfTheShapeOrPicture()
		{
			frmMain main = NewMain();
			try
			{
				Point p = Origin(main);
				Tool(main, "tsbToolsRectangle").PerformClick();
				Drag(main, p, new Point(p.X + 40, p.Y + 20));
				GRectangle rect = Items(main).OfType<GRectangle>().Single();
				// The picture goes straight into _gItems, unselected, at (p+60, p) with size 20 by
				// 20, to the right of the rectangle.
				GBarbola picture = new GBarbola();
				picture.Image = new Bitmap(8, 8);
				picture.Location = new PointF(p.X + 60, p.Y);
				picture.Size = new SizeF(20, 20);
				picture.IsSelected = false;
				Items(main).Add(picture);
				Click(main, "tsbToolsSelect_Click");

				ClickAt(main, new Point(p.X + 10, p.Y));
				// The click selects the rectangle on its top edge. The double click there opens
				// its dialog, and line width 3 ends up in LineProperty.
				Assert.Empty(Run(() => DoubleClickAt(main, new Point(p.X + 10, p.Y)), f =>
				{
					Ctl<NumericUpDown>(f, "nudLineWidth").Value = 3;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(3f, rect.LineProperty._fWidth);

				Point c = new Point(p.X + 70, p.Y + 10);
				ClickAt(main, c);
				Assert.Empty(Run(() => DoubleClickAt(main, c), f =>
				{
					// Width 10 gives a size of 40 by 20, so the width changes while the height
					// stays 20 and the same bitmap object is kept.
					Ctl<NumericUpDown>(f, "nudWidth").Value = 10;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				GBarbola edited = Items(main).OfType<GBarbola>().Single();
				Assert.Equal(new SizeF(40, 20), edited.Size);
				Assert.Same(picture.Image, edited.Image);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PortraitPartListKeepsThePartWhenConfirmed()
		{
			frmMain main = NewMain();
			try
			{
				Click(main, "tsbToolsSelect_Click");
				GPortrait portrait = new GPortrait();
				RectangleF rc = Page(main, 0).PageValidRect;
				portrait.Location = new PointF(rc.X + 10, rc.Y + 2);
				portrait.Size = new SizeF(30, 30);
				portrait.IsSelected = false;
				// as a document opened from a file holds it
				Items(main).Add(portrait);
				// The head shape is stored first so the test can check it survives the list
				// dialog.
				char head = portrait.Head;
				Point c = Point.Round(new PointF(rc.X + 25, rc.Y + 17));
				ClickAt(main, c);
				// the list of head shapes draws every shape; OK there keeps the shape chosen
				Assert.Empty(Run(() => DoubleClickAt(main, c),
					f =>
					{
						Ctl<NumericUpDown>(f, "nudWidth").Value = 10;
						Ctl<Button>(f, "btnList").PerformClick();
						Ctl<Button>(f, "btnOK").PerformClick();
					},
					f => Ctl<Button>(f, "btnOK").PerformClick()));
				GPortrait edited = Items(main).OfType<GPortrait>().Single();
				Assert.NotSame(portrait, edited);
				Assert.Equal(head, edited.Head);
				// As with the picture, width 10 gives 40. The portrait is a new object that keeps
				// the same head.
				Assert.Equal(40f, edited.Size.Width);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SymbolSetGoesIntoANewTextWhenNoneIsEdited()
		{
			frmMain main = NewMain();
			try
			{
				Click(main, "tsbToolsSelect_Click");
				Assert.Empty(Items(main));
				// With the select tool on, no text is being edited, so the set's text goes into a
				// new text box on segment 0, which is not left in edit.
				Assert.Empty(Run(main, "mniInsertSymbolAll_Click", f =>
				{
					Ctl<TextBox>(f, "txtText").Text = "αβ";
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal("αβ", PageText(main, 0));
				Assert.Null(Get(main, "_curGText"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FrameButtonInsertsAPageFrame()
		{
			frmMain main = NewMain();
			try
			{
				// The shared insert-button handler gets the frame button as sender, and that
				// sender picks which insert runs, here the page frame dialog.
				Assert.Empty(Run(() => Call(main, "TlsInsertButtons_Click", Tool(main, "tsbInsertPageFrame"), EventArgs.Empty),
					f => Ctl<Button>(f, "btnOK").PerformClick()));
				Assert.Single(Items(main).OfType<PageFrame>());
			}
			finally
			{
				main.Dispose();
			}
		}

		static Action<Form> SerialRange(string from, string to)
		{
			// Answers the serial number dialog with a start value, an end value and OK.
			return f =>
			{
				Ctl<TextBox>(f, "txtStartVal").Text = from;
				Ctl<TextBox>(f, "txtEndVal").Text = to;
				Ctl<Button>(f, "btnOk").PerformClick();
			};
		}

		[Fact]
		public void SerialNumberIsInsertedOnceAndDeleted()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Assert.Empty(Run(main, "tsbTextSN_Click", SerialRange("3", "6")));
				// The text gains one serial number mark. The four values 3 to 6 go to SNTextList,
				// and segment 0's count goes to SNSectionCounts.
				Assert.Equal("AB№", PageText(main, 0));
				Assert.True(gt.IsSelectSN);
				Assert.Equal(new[] { "3", "4", "5", "6" }, gt.SNTextList);
				Assert.Equal(4, GText.SNSectionCounts[0]);
				// a second one on the same segment is refused
				Assert.Single(Run(main, "tsbTextSN_Click"));

				// Deleting removes the mark, the flag and the segment's count entry.
				Click(main, "popDeleteSN_Click");
				Assert.Equal("AB", PageText(main, 0));
				Assert.False(gt.IsSelectSN);
				Assert.False(GText.SNSectionCounts.ContainsKey(0));

				// on an empty segment the serial number gets a text box of its own
				Call(main, "SetCurrentPage", 1);
				Click(main, "tsbToolsSelect_Click");
				Assert.Empty(Page(main, 1).GraphicsItems);
				// The new text box on segment 1 holds only the mark and carries the serial number
				// flag.
				Assert.Empty(Run(main, "tsbTextSN_Click", SerialRange("1", "2")));
				Assert.Equal("№", PageText(main, 1));
				Assert.True(Page(main, 1).GraphicsItems.OfType<GText>().Single().IsSelectSN);
			}
			finally
			{
				main.Dispose();
			}
		}

		// The dots of a page the stand-in printer wrote, without the header.
		internal static byte[] Dots(string file)
		{
			// The header is skipped by counting three line feeds, and the bytes after the third
			// are returned.
			byte[] pbm = File.ReadAllBytes(file);
			int at = 0;
			for (int nl = 0; nl < 3; at++)
				if (pbm[at] == '\n')
					nl++;
			return pbm.Skip(at).ToArray();
		}

		[Fact]
		public void SerialNumberCountsUpInPreviewAndPrint()
		{
			string dir = Path.Combine(Path.GetTempPath(), "sp_print_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// SP_PRINTER_OUT names the folder the page files are written to. Finally clears it and
			// deletes the folder.
			Environment.SetEnvironmentVariable("SP_PRINTER_OUT", dir);
			frmMain main = NewMain();
			try
			{
				NewText(main, "AB");
				Assert.Empty(Run(main, "tsbTextSN_Click", SerialRange("3", "6")));

				// the preview shows the segment once for each number, then the others
				ArrayList pages = null;
				Assert.Empty(Run(main, "mniFilePreview_Click", f =>
				{
					// The preview form's page list is read before the form is closed.
					pages = (ArrayList)Get(f, "_pageItems");
					f.Close();
				}));
				// Four numbers turn one segment into four pages, so the preview holds three more
				// pages than the document: 13 for ten segments.
				Assert.Equal(Pages(main).Count + 3, pages.Count);
				Assert.Equal(new[] { "AB3", "AB4", "AB5", "AB6" }, pages.Cast<GPageItem>().Take(4)
					.Select(pg => pg.GraphicsItems.OfType<GText>().Single().paragraphitem[0].ToString()));

				// two copies of each number, the copies alike and the numbers not
				Assert.Empty(Run(main, "mniFilePrint_Click", f =>
				{
					Ctl<NumericUpDown>(f, "nudCopy").Value = 2;
					Ctl<Button>(f, "btnOK").PerformClick();
				}, ClosesByItself));
				// Sorted by name, the eight files (4 numbers times 2 copies) are compared in
				// pairs. Files 0 and 1 match, 1 and 2 differ, 6 and 7 match, and 0 and 6 differ.
				string[] files = Directory.GetFiles(dir, "page_*.pbm");
				Array.Sort(files);
				Assert.Equal(8, files.Length);
				Assert.Equal(Dots(files[0]), Dots(files[1]));
				Assert.NotEqual(Dots(files[1]), Dots(files[2]));
				Assert.Equal(Dots(files[6]), Dots(files[7]));
				Assert.NotEqual(Dots(files[0]), Dots(files[6]));
			}
			finally
			{
				main.Dispose();
				Environment.SetEnvironmentVariable("SP_PRINTER_OUT", null);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void CountingSettingsSwitchBetweenDigitsAndLetters()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "AB");
				// Checking the letter radio enables the letter box and disables the digit type and
				// count boxes, and the digit radio below reverses that.
				Ctl<RadioButton>(main, "rb_letter").Checked = true;
				Assert.True(Ctl<ComboBox>(main, "cb_letter").Enabled);
				Assert.False(Ctl<ComboBox>(main, "cb_numtype").Enabled);
				Assert.False(Ctl<NumericUpDown>(main, "NupCount_Value").Enabled);

				// with no letter sequence on the segment the end letter is refused and reset
				Assert.Single(Run(() => Ctl<ComboBox>(main, "cb_letter").SelectedIndex = 3));
				Assert.Equal(0, Ctl<ComboBox>(main, "cb_letter").SelectedIndex);
				Assert.Equal(0, GText.nupcountvalue[0]);

				Ctl<RadioButton>(main, "rb_digit").Checked = true;
				Assert.False(Ctl<ComboBox>(main, "cb_letter").Enabled);
				Assert.True(Ctl<ComboBox>(main, "cb_numtype").Enabled);
				Assert.True(Ctl<NumericUpDown>(main, "NupCount_Value").Enabled);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
