/*
 * Covers form-level jobs through the same driver: the Edit menu's enabling, the drawing tools
 * acting as radio buttons, the switch from two lines back to one, the font size box, where the
 * print button sits, and what resize, deactivation and mouse leave do to the view. Each test
 * builds one form, reaches its private handlers and fields by name, reads state back the same way
 * and disposes the form in finally.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ElnoRa;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// Tool bar and form jobs no other test reaches: the Edit menu's enabling, the font size
	/// box's click and leave, and the form's resize, deactivation and the view's mouse leave.
	/// </summary>
	[Collection("frmMain")]
	public class ToolbarJobsTests
	{
		/// <summary>
		/// Sends one press of the given button at the given point to a named pnlView handler, the
		/// way the view would raise it.
		/// </summary>
		static void Mouse(frmMain main, string handler, MouseButtons button, Point pt)
		{
			Call(main, handler, Get(main, "pnlView"), new MouseEventArgs(button, 1, pt.X, pt.Y, 0));
		}

		[Fact]
		public void EditMenuEnablesDeleteAndCopyToFromTheSelection()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "A");
				// Opening the menu recomputes which items are enabled; with only the text under
				// edit, Copy To stays off.
				Call(main, "mnuEdit_DropDownOpened", null, EventArgs.Empty);
				Assert.False(Ctl<ToolStripMenuItem>(main, "mniEditCopyTo").Enabled);

				Click(main, "tsbToolsSelect_Click");
				Click(main, "mniEditSelectAll_Click");
				// Select All must pick up items on a document that has more than one page.
				Assert.True(Pages(main).Count > 1);
				Call(main, "mnuEdit_DropDownOpened", null, EventArgs.Empty);
				Assert.True(Ctl<ToolStripMenuItem>(main, "mniEditDelete").Enabled);
				Assert.True(Ctl<ToolStripMenuItem>(main, "mniEditCopyTo").Enabled);
				Assert.True(Ctl<ToolStripMenuItem>(main, "mniEditCopyToBack").Enabled);

				((ArrayList)Get(main, "_selectedItems")).Clear();
				Call(main, "mnuEdit_DropDownOpened", null, EventArgs.Empty);
				Assert.False(Ctl<ToolStripMenuItem>(main, "mniEditDelete").Enabled);
				Assert.False(Ctl<ToolStripMenuItem>(main, "mniEditCopyTo").Enabled);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DrawingToolButtonsActLikeRadioButtons()
		{
			frmMain main = NewMain();
			try
			{
				ToolStripButton rect = Ctl<ToolStripButton>(main, "tsbToolsRectangle");
				ToolStripButton ellipse = Ctl<ToolStripButton>(main, "tsbToolsEllipse");
				rect.PerformClick();
				// Choosing a drawing tool leaves no text under edit.
				Assert.Null(Get(main, "_curGText"));
				ellipse.PerformClick();
				Assert.False(rect.Checked);
				Assert.True(ellipse.Checked);
				Assert.Equal(CurrentJobs.Ellipse, (CurrentJobs)Get(main, "_job"));
				Assert.Null(Get(main, "_curGText"));
				// a second click puts the tool away and the text box back
				ellipse.PerformClick();
				Assert.False(ellipse.Checked);
				Assert.Equal(CurrentJobs.None, (CurrentJobs)Get(main, "_job"));
				Assert.NotNull(Get(main, "_curGText"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void TextToolTurnsTwoLineTextBackIntoOneLine()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				// The two-line text button turns the text into two rows.
				Ctl<ToolStripButton>(main, "tsbToolsDLText").PerformClick();
				Assert.Equal(2, gt.RowCount);
				// Setting Checked alone, without a click, is enough to return the text to one row
				// and clear the two-line button.
				Ctl<ToolStripButton>(main, "tsbToolsText").Checked = true;
				Assert.Equal(1, gt.RowCount);
				Assert.False(Ctl<ToolStripButton>(main, "tsbToolsDLText").Checked);
				// The characters survive the change unchanged.
				Assert.Equal("AB", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FontSizeBoxRecordsOnClickAndShowsTheAppliedSizeOnLeave()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "A");
				ToolStripComboBox size = Ctl<ToolStripComboBox>(main, "tsbTextFontSizeCmb");
				// A click first: the chosen size is also recorded for every page. No. 4 is 11 points.
				Call(main, "tsbTextFontSizeCmb_Click", size, EventArgs.Empty);
				size.SelectedIndex = 3;
				Assert.All(GText.RecordFont, f => Assert.Equal(11f, f.FontSize));

				// Text that is no size: on leave, the box shows the size last applied, item 3.
				size.Text = "x";
				Call(main, "tsbTextFontSizeCmb_Leave", size, EventArgs.Empty);
				Assert.Equal((string)size.Items[3], size.Text);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PrintButtonCoversNoToolbarButton()
		{
			frmMain main = NewMain();
			try
			{
				Control print = Ctl<Control>(main, "btnPrint");
				foreach (ToolStrip ts in Ctl<ToolStripPanel>(main, "tspTop").Controls)
					foreach (ToolStripItem item in ts.Items)
						if (item.Visible)
							Assert.False(print.Bounds.IntersectsWith(main.RectangleToClient(ts.RectangleToScreen(item.Bounds))), item.Name);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FormResizeDeactivateAndMouseLeaveResetTheView()
		{
			frmMain main = NewMain();
			try
			{
				// The ruler follows the view's scroll position when the form is resized.
				main.WindowState = FormWindowState.Normal;
				Ruler ruler = (Ruler)Get(main, "_ruler");
				// A value the resize must overwrite.
				ruler.StartPoint = new Point(999, 999);
				main.Width += 100;
				Point scroll = Ctl<Panel>(main, "pnlView").AutoScrollPosition;
				// AutoScrollPosition is negative when scrolled, so the ruler is expected at its
				// absolute value.
				Assert.Equal(new Point(Math.Abs(scroll.X), Math.Abs(scroll.Y)), ruler.StartPoint);

				// A guide line inside the ruler's margins, which leaving the view must reset to
				// (-1, -1).
				ruler.OrientationLine = new Point(ruler.Margin.X + 50, ruler.Margin.Y + 50);
				Call(main, "pnlView_MouseLeave", null, EventArgs.Empty);
				Assert.Equal(new Point(-1, -1), ruler.OrientationLine);

				// Leaving the form ends a free line or a polygon that the mouse is still drawing.
				RectangleF rc = Page(main, 0).PageValidRect;
				// A start point inside page 0's usable area.
				Point p = Point.Round(new PointF(rc.X + 10, rc.Y + 5));
				Ctl<ToolStripButton>(main, "tsbToolsFreeLine").PerformClick();
				Mouse(main, "pnlView_MouseDown", MouseButtons.Left, p);
				// Four moves with the button held, so the free line has points but is not
				// finished.
				for (int i = 1; i <= 4; i++)
					Mouse(main, "pnlView_MouseMove", MouseButtons.Left, new Point(p.X + 10 * i, p.Y + 5 * i));
				Call(main, "frmMain_Deactivate", main, EventArgs.Empty);
				ArrayList items = (ArrayList)Get(main, "_gItems");
				// Deactivation finishes the line into exactly one item.
				Assert.Single(items.OfType<GFreeLine>());

				Ctl<ToolStripButton>(main, "tsbToolsPolygon").PerformClick();
				foreach (Point v in new[] { p, new Point(p.X + 30, p.Y), new Point(p.X + 30, p.Y + 20) })
				{
					Mouse(main, "pnlView_MouseDown", MouseButtons.Left, v);
					Mouse(main, "pnlView_MouseUp", MouseButtons.Left, v);
					// A move after each vertex, as the mouse would make before the next click.
					Mouse(main, "pnlView_MouseMove", MouseButtons.None, new Point(v.X + 2, v.Y + 2));
				}
				Call(main, "frmMain_Deactivate", main, EventArgs.Empty);
				// all three vertices: the polygon spans 30 x 20
				Rectangle b = items.OfType<GPolygon>().Single().GetBound();
				// A bound of at least 30 by 20 and under 35 wide shows all three vertices kept and
				// none added.
				Assert.True(b.Width >= 30 && b.Height >= 20 && b.Width < 35, b.ToString());
				// Deactivation also ends the drawing job.
				Assert.Equal(CurrentJobs.None, (CurrentJobs)Get(main, "_job"));
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
