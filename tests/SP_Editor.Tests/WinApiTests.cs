using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ElnoRa;
using MyGraphics;
using Xunit;

namespace SP_Editor.Tests
{
	public class WinApiTests
	{
		static Bitmap Grab(Control c, Rectangle r)
		{
			Bitmap bmp = new Bitmap(r.Width, r.Height);
			using (Graphics g = Graphics.FromImage(bmp))
				g.CopyFromScreen(c.PointToScreen(r.Location), Point.Empty, r.Size);
			return bmp;
		}

		static int CountDark(Bitmap bmp)
		{
			int n = 0;
			for (int x = 0; x < bmp.Width; x++)
				for (int y = 0; y < bmp.Height; y++)
					if (bmp.GetPixel(x, y).R < 128)
						n++;
			return n;
		}

		// frmMain's mouse move sets the ruler's orientation line; the ruler draws its marks in
		// R2_NOTXORPEN through WndAPI on the panel, so moving the mark away restores the strip.
		[Fact]
		public void RulerOrientationMarkIsDrawnAndErased()
		{
			using (Form frm = new Form())
			{
				frm.StartPosition = FormStartPosition.Manual;
				frm.Location = new Point(10, 10);
				frm.Size = new Size(400, 300);
				Panel pnlClient = new Panel();
				pnlClient.Dock = DockStyle.Fill;
				pnlClient.Padding = new Padding(22, 22, 0, 0);
				pnlClient.BackColor = Color.White;
				frm.Controls.Add(pnlClient);
				Ruler ruler = new Ruler(pnlClient);
				frm.Show();
				for (int i = 0; i < 20; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}

				// The mark for x = 130 lands at 130 + 22 + 2 in the top strip.
				Rectangle rtStrip = new Rectangle(150, 0, 10, 24);
				Bitmap before = Grab(pnlClient, rtStrip);
				ruler.OrientationLine = new Point(130, 100);
				Bitmap marked = Grab(pnlClient, rtStrip);
				ruler.OrientationLine = new Point(60, 100);
				Bitmap after = Grab(pnlClient, rtStrip);

				Assert.True(CountDark(marked) > CountDark(before) + 5);
				for (int x = 0; x < rtStrip.Width; x++)
					for (int y = 0; y < rtStrip.Height; y++)
						Assert.Equal(before.GetPixel(x, y), after.GetPixel(x, y));
			}
		}

		// Text layout measures every character through FontCharacter on a GetDC device context:
		// rows and advances grow with the point size, and advances differ per character.
		[Fact]
		public void FontMetricsGrowWithTheFontSize()
		{
			using (FontCharacter fcSmall = new FontCharacter("宋体", 10f))
			using (FontCharacter fcLarge = new FontCharacter("宋体", 20f))
			{
				Assert.True(fcLarge.GetCharHeight() > fcSmall.GetCharHeight());
				Assert.True(fcLarge.TEXTMETRIC.tmAscent > fcSmall.TEXTMETRIC.tmAscent);
				Assert.True(fcLarge.GetCharWidth('W') > fcSmall.GetCharWidth('W'));
				Assert.True(fcSmall.GetCharWidth('W') > fcSmall.GetCharWidth('i'));
			}
		}

		// The drawing-tool buttons: a click checks one tool and unchecks the other first, so the
		// last CheckedChanged frmMain sees is the new tool's; a second click releases it.
		[Fact]
		public void ToolButtonsBehaveAsRadioButtons()
		{
			ToolStripButtonsController ctrl = new ToolStripButtonsController();
			ToolStripButton tsbLine = new ToolStripButton("line");
			ToolStripButton tsbRectangle = new ToolStripButton("rectangle");
			List<string> events = new List<string>();
			EventHandler onChanged = (s, e) => events.Add(((ToolStripButton)s).Text + "=" + ((ToolStripButton)s).Checked);
			tsbLine.CheckedChanged += onChanged;
			tsbRectangle.CheckedChanged += onChanged;
			ctrl.CanMultiChecked = false;
			ctrl.Add(tsbLine);
			ctrl.Add(tsbRectangle);

			tsbLine.PerformClick();
			tsbRectangle.PerformClick();
			Assert.False(tsbLine.Checked);
			Assert.True(tsbRectangle.Checked);
			Assert.Equal(new[] { "line=True", "line=False", "rectangle=True" }, events);

			tsbRectangle.PerformClick();
			Assert.False(tsbRectangle.Checked);
		}
	}
}
