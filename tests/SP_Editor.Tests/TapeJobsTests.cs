/*
 * Exercises the tape settings of the main form by calling its handlers and setting its controls as
 * the user would. These settings are material, width, segment length in all its scopes, automatic
 * length, auto truncation and repeat count, and the tests then read each segment's PageSetup. The
 * tests also check the image-scale and page-frame popups. FrmMainDriver supplies the form
 * construction, reflection access and dialog answering. The shared collection keeps these tests
 * from running in parallel, which matters because they touch static arrays such as
 * RowItem.selectauto and GText.repeat_record, and a setting that is kept across windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// Tape setup (material, width, segment length, automatic length, truncation, repeat) and
	/// the images and frames popups, through frmMain's handlers as its controls call them.
	/// </summary>
	[Collection("frmMain")]
	public class TapeJobsTests
	{
		static float Len(frmMain main, int i)
		{
			// The segment's length in millimetres along the tape.
			return Page(main, i).PageSetup.PageSize.Length;
		}

		static float[] Lens(frmMain main)
		{
			return Enumerable.Range(0, Pages(main).Count).Select(i => Len(main, i)).ToArray();
		}

		// Sets a control's value as the user does; the length handlers post their work.
		static void Set(Action a)
		{
			a();
			// DoEvents runs the work the handler posted. Without it the assertions would still see
			// the old lengths.
			Application.DoEvents();
		}

		// The texts of the message boxes the action raises, each closed.
		static List<string> Boxes(Action a)
		{
			// Forms already open are recorded first, so only boxes raised by the action are
			// reported.
			HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			List<string> texts = new List<string>();
			using (Timer t = new Timer())
			{
				t.Interval = 100;
				t.Tick += delegate
				{
					// Each tick takes newly visible forms once. The seen set stops a box from
					// being reported again on a later tick.
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => !seen.Contains(x) && x.Visible).ToList())
					{
						seen.Add(f);
						texts.Add(f.Text);
						// A box with more than one button is answered Cancel and any other with
						// OK. BeginInvoke runs the answer after the tick handler returns.
						f.BeginInvoke(Answer(All(f).OfType<Button>().Count() > 1 ? "Cancel" : "OK"), f);
					}
				};
				t.Start();
				Set(a);
			}
			return texts;
		}

		static string Picture(int w, int h)
		{
			string path = Path.Combine(Path.GetTempPath(), "tape_" + Guid.NewGuid().ToString("N") + ".png");
			// The bitmap is disposed once the PNG is saved; only the path is kept.
			using (Bitmap b = new Bitmap(w, h)) b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
			return path;
		}

		// A right click on the item, as the view raises it: it selects the item and opens its popup.
		static void RightClick(frmMain main, GBase item)
		{
			Rectangle rc = item.GetBound();
			// The click lands 2 pixels inside the item's bound, so it hits the item and not empty
			// view.
			Call(main, "pnlView_MouseDown", Get(main, "pnlView"), new MouseEventArgs(MouseButtons.Right, 1, rc.X + 2, rc.Y + 2, 0));
		}

		[Fact]
		public void MaterialAndWidthReachEveryPage()
		{
			frmMain main = NewMain();
			try
			{
				ComboBox format = Ctl<ComboBox>(main, "cmbFormat"), width = Ctl<ComboBox>(main, "cmbWidth");
				// The vertical gap left between stacked pages.
				int gap = ((Point)Get(main, "_ptMargin")).Y;
				format.SelectedIndex = 1;
				// Format 1 is the tube, which offers four widths. Index 1 gives 5 mm, so each page
				// is 5 * 4 = 20 points high.
				Assert.Equal(4, width.Items.Count);
				width.SelectedIndex = 1;
				foreach (GPageItem p in Pages(main))
				{
					Assert.Equal(MaterialTypes.Tube, p.PageSetup.MaterialType);
					Assert.Equal(5f, p.PageSetup.PageSize.Width);
					Assert.Equal(20f, p.PageRect.Height);
				}
				// The pages are stacked again for their new height.
				Assert.Equal(Page(main, 0).PageRect.Bottom + gap, Page(main, 1).PageRect.Top);
				Assert.False(((ToolStripButton)Get(main, "tsbToolsDLText")).Enabled);

				// The heat-shrink tube has one size, 9 mm wide.
				format.SelectedIndex = 2;
				Assert.False(width.Enabled);
				Assert.All(Pages(main).Cast<GPageItem>(), p => Assert.Equal(9f, p.PageSetup.PageSize.Width));

				format.SelectedIndex = 3;
				width.SelectedIndex = 1;
				Assert.All(Pages(main).Cast<GPageItem>(), p =>
				{
					Assert.Equal(MaterialTypes.MarkerBar, p.PageSetup.MaterialType);
					Assert.Equal(4.6f, p.PageSetup.PageSize.Width);
				});
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void NarrowTubeAsksBeforeItDropsTheSecondRow()
		{
			frmMain main = NewMain();
			try
			{
				ComboBox width = Ctl<ComboBox>(main, "cmbWidth");
				Ctl<ComboBox>(main, "cmbFormat").SelectedIndex = 1;
				// At 7 mm the tube allows two rows, and the DL text tool turns "AB" into a two-row
				// text.
				width.SelectedIndex = 2;
				Type(main, "AB");
				Click(main, "tsbToolsDLText_Click");
				GText gt = (GText)Get(main, "_curGText");
				Assert.Equal(2, gt.RowCount);

				Click(main, "cmbWidth_Click");
				// Answering No refuses the narrower width: the combo returns to index 2 and the
				// pages stay 7 mm.
				Answering("No", () => width.SelectedIndex = 1);
				Assert.Equal(2, width.SelectedIndex);
				Assert.Equal(7f, Page(main, 0).PageSetup.PageSize.Width);

				Answering("Yes", () => width.SelectedIndex = 1);
				Assert.Equal(5f, Page(main, 0).PageSetup.PageSize.Width);
				Assert.Equal(1, gt.RowCount);
				// Accepting 5 mm keeps the characters but merges them into a single row.
				Assert.Equal("AB", PageText(main, 0).Replace("\n", ""));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void LengthGoesToTheChosenSegments()
		{
			frmMain main = NewMain();
			try
			{
				NumericUpDown nud = Ctl<NumericUpDown>(main, "nudLength");
				ComboBox scope = Ctl<ComboBox>(main, "cb_select");
				// A new window applies the length to every segment.
				Set(() => nud.Value = 30);
				Assert.All(Lens(main), l => Assert.Equal(30f, l));
				// Every segment is now 30 mm, so page 9 is 30 * 4 = 120 points wide.
				Assert.Equal(120f, Page(main, 9).PageRect.Width);

				// Scope 1 changes only the current segment, page 0, so only the first length
				// becomes 25.
				Set(() => scope.SelectedIndex = 1);
				Set(() => nud.Value = 25);
				Assert.Equal(new float[] { 25, 30, 30 }, Lens(main).Take(3));

				Set(() => scope.SelectedIndex = 2);
				Assert.True(Ctl<TextBox>(main, "tbfirst").Enabled);
				// The one-based range 3 to 4 covers pages 2 and 3.
				Ctl<TextBox>(main, "tbfirst").Text = "3";
				Ctl<TextBox>(main, "tbend").Text = "4";
				Set(() => nud.Value = 35);
				Assert.Equal(new float[] { 25, 30, 35, 35, 30 }, Lens(main).Take(5));

				Call(main, "SetCurrentPage", 5);
				Set(() => scope.SelectedIndex = 3);
				Set(() => nud.Value = 40);
				// Scope 3 runs from the current segment to the end: page 4 keeps 30 and pages 5
				// onward become 40.
				Assert.Equal(new float[] { 30, 40, 40, 40, 40, 40 }, Lens(main).Skip(4));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void LengthTooShortForTheTextIsRefused()
		{
			frmMain main = NewMain();
			try
			{
				NumericUpDown nud = Ctl<NumericUpDown>(main, "nudLength");
				Type(main, "ABC");
				// 6 mm is too short for "ABC". The box is answered OK, the control goes back to 20
				// and no segment changes.
				Answering("OK", () => Set(() => nud.Value = 6));
				Assert.Equal(20m, nud.Value);
				Assert.All(Lens(main), l => Assert.Equal(20f, l));

				// The start and end boxes take digits only.
				TextBox first = Ctl<TextBox>(main, "tbfirst");
				foreach (char c in "a-5\b")
				{
					KeyPressEventArgs k = new KeyPressEventArgs(c);
					Call(main, "txt_KeyPress", first, k);
					// Letters and '-' are swallowed; digits and backspace pass through.
					Assert.Equal(!char.IsDigit(c) && c != '\b', k.Handled);
				}
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void AutomaticLengthFitsTheSegmentsAndManualRestoresThem()
		{
			frmMain main = NewMain();
			try
			{
				Set(() => Ctl<RadioButton>(main, "rb_autoselect").Checked = true);
				// Switching to automatic selects index 1, which fits only the current segment:
				// page 0 shrinks to 6 mm and page 1 keeps 20.
				Assert.Equal(1, Ctl<ComboBox>(main, "cb_autoselect").SelectedIndex);
				Assert.False(Ctl<NumericUpDown>(main, "nudLength").Enabled);
				Assert.True(Page(main, 0).PageSetup.AutoLength);
				Assert.Equal(new float[] { 6, 20 }, Lens(main).Take(2));

				// Index 0 applies automatic length to every segment.
				Set(() => Ctl<ComboBox>(main, "cb_autoselect").SelectedIndex = 0);
				Assert.All(Pages(main).Cast<GPageItem>(), p => Assert.True(p.PageSetup.AutoLength));
				Assert.All(Lens(main), l => Assert.Equal(6f, l));

				Set(() => Ctl<RadioButton>(main, "rb_select").Checked = true);
				// Back to manual, the shared setup loses AutoLength and every segment returns to
				// 20 mm.
				Assert.False(((PageSetupInfo)Get(main, "_pgSetup")).AutoLength);
				Assert.All(Lens(main), l => Assert.Equal(20f, l));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void AutoLengthBoxesMarkTheirSegments()
		{
			frmMain main = NewMain();
			try
			{
				CheckBox all = Ctl<CheckBox>(main, "chkAutoLength");
				Set(() => all.Checked = true);
				Assert.All(Pages(main).Cast<GPageItem>(), p => Assert.True(p.PageSetup.AutoLength));
				Assert.All(Lens(main), l => Assert.Equal(6f, l));
				// RowItem.selectauto holds 1 for each segment under automatic length and 0
				// otherwise.
				Assert.All(RowItem.selectauto, s => Assert.Equal(1, s));
				Assert.False(Ctl<NumericUpDown>(main, "nudLength").Enabled);

				// Back to manual, each empty segment gets the default length.
				Set(() => all.Checked = false);
				Assert.All(Lens(main), l => Assert.Equal(20f, l));
				Assert.All(RowItem.selectauto, s => Assert.Equal(0, s));

				Call(main, "SetCurrentPage", 2);
				// checkBox1 marks only the current segment, page 2.
				Set(() => Ctl<CheckBox>(main, "checkBox1").Checked = true);
				Assert.Equal(new float[] { 20, 6, 20 }, Lens(main).Skip(1).Take(3));
				Assert.Equal(1, RowItem.selectauto[2]);

				Call(main, "SetCurrentPage", 7);
				// checkBox2 marks the current segment and every one after it, here pages 7 to 9.
				Set(() => Ctl<CheckBox>(main, "checkBox2").Checked = true);
				Assert.Equal(new float[] { 20, 6, 6, 6 }, Lens(main).Skip(6));
				Assert.Equal(new[] { 0, 1, 1, 1 }, RowItem.selectauto.Skip(6));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void AutoTruncationIsKeptAndSkipsTheQuestion()
		{
			frmMain main = NewMain();
			frmMain again = null;
			try
			{
				// The setting is kept across windows, so a new main form opens with it checked. It
				// is cleared in finally so later tests start without it.
				Set(() => Ctl<CheckBox>(main, "chkAutoTruncation").Checked = true);
				again = NewMain();
				CheckBox trunc = Ctl<CheckBox>(again, "chkAutoTruncation");
				Assert.True(trunc.Checked);

				Type(again, "ABC");
				Call(again, "SetCurrentPage", 0);
				NumericUpDown below = Ctl<NumericUpDown>(again, "nudcbellowLength");
				// With truncation on, the overlong text raises no box and every segment takes 7
				// mm.
				Assert.Empty(Boxes(() => below.Value = 7));
				Assert.All(Lens(again), l => Assert.Equal(7f, l));

				// Without it, the overlong text is asked about; Cancel keeps the segments.
				Set(() => trunc.Checked = false);
				// The single question has two buttons, so Boxes answers Cancel and the lengths
				// stay at 7.
				Assert.Single(Boxes(() => below.Value = 8));
				Assert.All(Lens(again), l => Assert.Equal(7f, l));
			}
			finally
			{
				Ctl<CheckBox>(main, "chkAutoTruncation").Checked = false;
				main.Dispose();
				if (again != null) again.Dispose();
			}
		}

		[Fact]
		public void RangeLengthChecksTheSegmentNumbers()
		{
			frmMain main = NewMain();
			try
			{
				NumericUpDown nud = Ctl<NumericUpDown>(main, "nudselectLength");
				TextBox first = Ctl<TextBox>(main, "tbfirst"), end = Ctl<TextBox>(main, "tbend");
				// The range must be filled in, must not run backward (4 to 3), and must not pass
				// the last segment (11). Each of these raises one box and changes nothing.
				Assert.Single(Boxes(() => nud.Value = 30));
				first.Text = "4";
				end.Text = "3";
				Assert.Single(Boxes(() => nud.Value = 31));
				end.Text = "11";
				Assert.Single(Boxes(() => nud.Value = 32));
				Assert.All(Lens(main), l => Assert.Equal(20f, l));

				end.Text = "5";
				Assert.Empty(Boxes(() => nud.Value = 33));
				// The range 4 to 5 changes pages 3 and 4 only.
				Assert.Equal(new float[] { 20, 33, 33, 20 }, Lens(main).Skip(2).Take(4));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void RepeatCountGoesToTheChosenSegments()
		{
			frmMain main = NewMain();
			try
			{
				NumericUpDown repeat = Ctl<NumericUpDown>(main, "repeatValue");
				repeat.Value = 2;
				// The default scope sets every entry of GText.repeat_record.
				Assert.All(GText.repeat_record, r => Assert.Equal(2, r));

				Call(main, "SetCurrentPage", 7);
				// Scope 1 sets only page 7. Scope 2, from page 8, sets pages 8 and 9.
				Ctl<ComboBox>(main, "cb_repeat").SelectedIndex = 1;
				repeat.Value = 3;
				Ctl<ComboBox>(main, "cb_repeat").SelectedIndex = 2;
				Call(main, "SetCurrentPage", 8);
				repeat.Value = 4;
				Assert.Equal(new[] { 2, 3, 4, 4 }, GText.repeat_record.Skip(6));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ImageScaleGoesToAllCurrentOrFollowingPages()
		{
			string big = Picture(30, 20), small = Picture(10, 10);
			frmMain main = NewMain();
			try
			{
				GImage[] imgs = new GImage[4];
				// Images 0 to 3 go on pages 0, 1, 1 and 2. Only image 1 uses the 30 x 20 picture;
				// the rest use 10 x 10.
				int[] page = { 0, 1, 1, 2 };
				for (int i = 0; i < 4; i++)
				{
					Call(main, "SetCurrentPage", page[i]);
					Assert.Empty(Run(main, "mniInsPicture_Click", PickFile(i == 1 ? big : small)));
					imgs[i] = ((IList)Get(main, "_gItems")).OfType<GImage>().Last();
				}
				Call(main, "SetCurrentPage", 1);
				Click(main, "tsbToolsSelect_Click");
				// 60 x 40 is twice the picture's size, so the scale popups apply a factor of 2,
				// turning 10 x 10 into 20 x 20.
				imgs[1].Size = new SizeF(60, 40);
				RightClick(main, imgs[1]);
				Assert.True(Ctl<ContextMenuStrip>(main, "popImage").Visible);
				Ctl<ContextMenuStrip>(main, "popImage").Close();

				// Current rescales the other images on page 1 only, so imgs[3] on page 2 is
				// untouched.
				Click(main, "popImgScaleCurrent_Click");
				Assert.Equal(new SizeF(20, 20), imgs[2].Size);
				Assert.Equal(new SizeF(10, 10), imgs[3].Size);
				// Back rescales images on the pages after the current one, so imgs[0] on page 0 is
				// untouched.
				Click(main, "popImgScaleBack_Click");
				Assert.Equal(new SizeF(20, 20), imgs[3].Size);
				Assert.Equal(new SizeF(10, 10), imgs[0].Size);
				Click(main, "popImgScaleAll_Click");
				Assert.Equal(new SizeF(20, 20), imgs[0].Size);
				// All rescales the remaining page 0 image, and the source image keeps its size.
				Assert.Equal(new SizeF(60, 40), imgs[1].Size);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FramesFitTheSegmentOrSubPageAndAreCleared()
		{
			frmMain main = NewMain();
			try
			{
				PageFrame[] frames = new PageFrame[4];
				int[] page = { 0, 1, 1, 2 };
				for (int i = 0; i < 4; i++)
				{
					Call(main, "SetCurrentPage", page[i]);
					Assert.Empty(Run(main, "mniInsertPageFrame_Click", f => Ctl<Button>(f, "btnOK").PerformClick()));
					frames[i] = ((IList)Get(main, "_gItems")).OfType<PageFrame>().Last();
				}
				Call(main, "SetCurrentPage", 1);
				Click(main, "tsbToolsSelect_Click");
				GPageItem p1 = Page(main, 1);
				frames[1].Position = new PointF(p1.PageValidRect.X + 5, p1.PageValidRect.Y + 2);
				frames[1].Size = new SizeF(20, 10);
				RightClick(main, frames[1]);
				Assert.True(Ctl<ContextMenuStrip>(main, "popPageFrame").Visible);
				Ctl<ContextMenuStrip>(main, "popPageFrame").Close();
				// Auto fit moves the frame to the segment's text area and gives it that area's
				// size.
				Click(main, "popPageFrameAuto_Click");
				Assert.Equal(p1.PageValidRect.Location, frames[1].Position);
				Assert.Equal(p1.PageValidSize, frames[1].Size);

				// A page of two sub-pages asks which one; Cancel leaves the frame alone.
				PageSetupInfo setup = (PageSetupInfo)Get(main, "_pgSetup");
				// This changes the shared page setup; it is set back to 1 after the sub-page
				// checks.
				setup.SubPageCount = 2;
				frames[1].Size = new SizeF(20, 10);
				Assert.Empty(Run(main, "popPageFrameAuto_Click", f => Ctl<Button>(f, "btnCancel").PerformClick()));
				Assert.Equal(new SizeF(20, 10), frames[1].Size);
				Assert.Empty(Run(main, "popPageFrameAuto_Click", f =>
				{
					Ctl<ListBox>(f, "lstSubPages").SelectedIndex = 1;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Point margin = (Point)Get(main, "_ptMargin");
				PointF sub = setup.GetSubPageLocation(1);
				// Sub-page locations are page-relative, so the margin offset is added to reach
				// view coordinates.
				Assert.Equal(new PointF(sub.X + margin.X, sub.Y + margin.Y), frames[1].Position);
				Assert.Equal(setup.GetSubPageValidSize(), frames[1].Size);
				setup.SubPageCount = 1;

				Func<int, int> count = i => Page(main, i).GraphicsItems.OfType<PageFrame>().Count();
				// Back clears frames on pages after the current page 1, leaving pages 0 and 1.
				// Current then clears page 1, and All clears the rest.
				Click(main, "popPageFrameClearBack_Click");
				Assert.Equal(new[] { 1, 2, 0 }, new[] { count(0), count(1), count(2) });
				Click(main, "popPageFrameClearCurrent_Click");
				Assert.Equal(new[] { 1, 0 }, new[] { count(0), count(1) });
				Click(main, "popPageFrameClearAll_Click");
				Assert.Equal(0, count(0));
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
