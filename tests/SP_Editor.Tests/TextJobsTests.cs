/*
 * Drives frmMain through FrmMainDriver. NewMain builds the form and NewText puts a text on a page;
 * Ctl, Call, Click, Run and Select reach controls, private handlers and the text's selection.
 * Results are read per character, through each CharItem's FontIndex into the text's fonts, and per
 * page, through the static GText.RecordFont list the form keeps for new text. That list is static,
 * so the tests sit in the "frmMain" xUnit collection, which runs them one at a time, and each test
 * disposes its form in finally.
 */
using System;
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
	/// The text tool bar, the scope boxes of the effect settings and the common popup, through
	/// frmMain's handlers, checked on the fonts the rows draw with.
	/// </summary>
	[Collection("frmMain")]
	public class TextJobsTests
	{
		static RowItem Row(GText gt)
		{
			return gt.paragraphitem[0].GetRow(0);
		}

		static TFont CharFont(GText gt, int i)
		{
			// A character stores an index into its text's font list, so the font is looked up
			// through GetFont.
			return gt.GetFont(Row(gt).charItems[i].FontIndex);
		}

		static GText TextOn(frmMain main, int nPage)
		{
			// Single() throws when the page holds no text or more than one, so each test keeps one
			// GText per page.
			return Page(main, nPage).GraphicsItems.OfType<GText>().Single();
		}

		static void Press(frmMain main, string button)
		{
			Ctl<ToolStripItem>(main, button).PerformClick();
		}

		/// <summary>A right click on the text, with no text under edit.</summary>
		static void RightClick(frmMain main, GText gt)
		{
			// The bound is converted with RectToClient, and the right button is pressed at its
			// centre.
			Rectangle rc = (Rectangle)Call(main, "RectToClient", gt.GetBound());
			Call(main, "pnlView_MouseDown", Get(main, "pnlView"), new MouseEventArgs(MouseButtons.Right, 1, rc.X + rc.Width / 2, rc.Y + rc.Height / 2, 0));
			// Closing the popup leaves no menu open; the items it made available stay available,
			// which the common-popup test checks before pressing them.
			Ctl<ContextMenuStrip>(main, "popCommon").Close();
		}

		[Fact]
		public void StyleButtonsFormatTheSelectionAndRecordForTheirScope()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Select(gt, 0, 2);
				// Each button applies to both selected characters, setting the font flag as well
				// as the CharItem's own underline and rim marks.
				foreach (string b in new[] { "tsbTextBold", "tsbTextItalic", "tsbTextUnderLine", "tsbTextRim" }) Press(main, b);
				for (int i = 0; i < 2; i++)
				{
					TFont f = CharFont(gt, i);
					Assert.True(f.Bold && f.Italic && f.UnderLine && f.Rim);
					Assert.True(Row(gt).charItems[i].hasunderline && Row(gt).charItems[i].hasrim);
				}
				// A new document records bold and italic for every page (Font: all); underline
				// and border follow their own boxes, which name no page yet.
				Assert.All(GText.RecordFont, f => Assert.True(f.Bold && f.Italic && !f.UnderLine && !f.Rim));
				// The new text on page 1 takes the recorded bold and italic but not underline.
				Call(main, "SetCurrentPage", 1);
				Type(main, "C");
				GText gtNext = TextOn(main, 1);
				Assert.True(CharFont(gtNext, 0).Bold && CharFont(gtNext, 0).Italic && !CharFont(gtNext, 0).UnderLine);

				// Underline: current segment.
				Ctl<ComboBox>(main, "cb_underline").SelectedIndex = 1;
				// With the box on current segment, only RecordFont[1] gains underline, and it
				// keeps the bold recorded earlier.
				Press(main, "tsbTextUnderLine");
				Assert.True(GText.RecordFont[1].UnderLine && GText.RecordFont[1].Bold);
				Assert.False(GText.RecordFont[0].UnderLine || GText.RecordFont[2].UnderLine);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FontSizeAndNameBoxesReachTheSelection()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Select(gt, 0, 2);
				ToolStripComboBox size = Ctl<ToolStripComboBox>(main, "tsbTextFontSizeCmb");
				// The last entry in the size list gives 5 points, and both selected characters get
				// it.
				size.SelectedIndex = size.Items.Count - 1;
				Assert.Equal(5f, CharFont(gt, 1).FontSize);

				// A click on the name box first: the name is also recorded for every page.
				ToolStripComboBox name = Ctl<ToolStripComboBox>(main, "tsbTextFontNameCmb");
				// Any name other than the one shown, so that the change can be seen.
				string other = name.Items.Cast<string>().First(n => n != name.Text);
				Call(main, "tsbTextFontNameCmb_Click", name, EventArgs.Empty);
				name.SelectedItem = other;
				Assert.Equal(other, CharFont(gt, 0).FamilyName);
				// Changing the family keeps the 5-point size set before.
				Assert.Equal(5f, CharFont(gt, 0).FontSize);
				Assert.All(GText.RecordFont, f => Assert.Equal(other, f.FamilyName));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FontSizeBoxClickedAsAUserDoesRecordsForAllPages()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "ab");
				Ctl<ComboBox>(main, "cb_font").SelectedIndex = 0;
				// The user clicks the combo box the tool strip item hosts; No. 3 is 16 points.
				ToolStripComboBox size = Ctl<ToolStripComboBox>(main, "tsbTextFontSizeCmb");
				// OnClick is protected, so it is called through Call on the hosted ComboBox, as a
				// user's click would raise it. With cb_font at 0, the size is recorded for every
				// page.
				Call(size.ComboBox, "OnClick", EventArgs.Empty);
				size.SelectedIndex = 2;
				Assert.All(GText.RecordFont, f => Assert.Equal(16f, f.FontSize));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ShadingAndEffectMenusReachTheSelection()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Select(gt, 0, 2);
				// Cross shading and the outline effect both land on the selection, and the "none"
				// shading item is no longer checked.
				Press(main, "tsbTextShadowCross");
				Press(main, "tsbTextEffOutline");
				TFont f = CharFont(gt, 1);
				Assert.True(f.Shading);
				Assert.Equal(WndAPI.HatchStyles.HS_CROSS, f.ShadingStyle);
				Assert.Equal(TextEffect.Outline, f.Effect);
				Assert.False(Ctl<ToolStripMenuItem>(main, "tsbTextShadowNone").Checked);

				// Each shading item shows its hatch; "none" shows its text only.
				using (Bitmap bmp = new Bitmap(192, 22))
				{
					foreach (string item in new[] { "tsbTextShadowNone", "tsbTextShadowCross" })
					{
						using (Graphics g = Graphics.FromImage(bmp))
						{
							g.Clear(Color.White);
							Call(main, "tsbTextShadow_Paint", Get(main, item), new PaintEventArgs(g, new Rectangle(0, 0, 192, 22)));
						}
						// Row 8, from x 30 to 179, must show black pixels for the cross item only.
						int nBlack = Enumerable.Range(30, 150).Count(x => bmp.GetPixel(x, 8).ToArgb() == Color.Black.ToArgb());
						Assert.Equal(item.EndsWith("Cross"), nBlack > 0);
					}
				}
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SuperscriptAndSubscriptMarkTheCharactersAndBarPageWideFonts()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				int nWidth = gt.Width;
				// tbTextSub is the superscript button (its text says so), tbTextSup the subscript one.
				Select(gt, 1, 2);
				Click(main, "tbTextSub_Click");
				Select(gt, 0, 1);
				Click(main, "tbTextSup_Click");
				Assert.True(CharFont(gt, 1).Superscript && CharFont(gt, 0).Subscript);
				// subsup is 2 for the subscript "A" and 1 for the superscript "B", and the smaller
				// characters narrow the text.
				Assert.Equal(new[] { 2, 1 }, Row(gt).charItems.Select(c => c.subsup));
				Assert.True(gt.Width < nWidth);

				// Fonts and effects are refused on such text.
				Assert.Single(Run(main, "popComFontItem_Click"));
				Assert.Single(Run(main, "tsbTextEffect_Click"));
				Assert.True(CharFont(gt, 1).Superscript);
				Assert.Equal(TextEffect.None, CharFont(gt, 1).Effect);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void AlignmentButtonsMoveTheTextsOfTheCurrentPage()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "AB");
				// Page 1 gets its own text, so the test can see that alignment stays on the
				// current page.
				Call(main, "SetCurrentPage", 1);
				Type(main, "CD");
				Call(main, "SetCurrentPage", 0);
				GText gt = TextOn(main, 0);
				int xCenter = gt.Position.X;
				Click(main, "tsbTextLeft_Click");
				Assert.Equal(TextAlign.Left, gt.textalign);
				Assert.True(gt.Position.X < xCenter);
				Assert.Equal(TextAlign.Center, TextOn(main, 1).textalign);
				Click(main, "tsbTextCenter_Click");
				Assert.Equal(TextAlign.Center, gt.textalign);
				// Centring again puts the text back within one pixel of its first position.
				Assert.InRange(gt.Position.X, xCenter - 1, xCenter + 1);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void VerticalButtonTurnsTheTextOnEveryPage()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "A");
				ToolStripButton vertical = Ctl<ToolStripButton>(main, "tsbTextVertical");
				vertical.PerformClick();
				Assert.True(TextOn(main, 0).VerticalText && CharFont(TextOn(main, 0), 0).Vertical);
				Assert.All(GText.RecordFont, f => Assert.True(f.Vertical));
				// The button turns every page but leaves the current page at 0.
				Assert.Equal(0, (int)Get(main, "_nCurrentPage"));
				vertical.PerformClick();
				Assert.False(TextOn(main, 0).VerticalText);
				Assert.All(GText.RecordFont, f => Assert.False(f.Vertical));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void VerticalButtonPutsLeftAlignedTextAtTheLeftMarginForTheFollowingPages()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Click(main, "tsbTextLeft_Click");
				// From this page on: the text moves to 3 past the page's left edge, as it does
				// for this page alone and for all pages.
				Ctl<ComboBox>(main, "cb_font").SelectedIndex = 2;
				Press(main, "tsbTextVertical");
				Assert.True(gt.VerticalText);
				GPageItem page = Page(main, 0);
				// The page's left edge is Offset.X plus AppendWidth; the text sits 3 past it, cast
				// to int as Position is.
				Assert.Equal((int)(page.Offset.X + page.AppendWidth + 3), gt.Position.X);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void CommonPopupAppliesSpacingDirectionAndFontToTheFollowingPages()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "A");
				Ctl<ComboBox>(main, "cb_font").SelectedIndex = 1;
				Press(main, "tsbTextVertical");
				Select(gt, 0, 1);
				// Spacing 4 is set straight on the only character.
				gt.TextJustification = 4;
				Call(main, "SetCurrentPage", 1);
				Type(main, "B");
				Call(main, "SetCurrentPage", 0);
				// The select tool leaves no text under edit, so the right click opens the common
				// popup on the text.
				Click(main, "tsbToolsSelect_Click");

				RightClick(main, TextOn(main, 0));
				Assert.True(Ctl<ToolStripMenuItem>(main, "popComTJ").Available && Ctl<ToolStripMenuItem>(main, "popComTD").Available);
				// The Back items copy spacing and direction to page 1's text, and direction into
				// RecordFont[1].
				Press(main, "popComTJBack");
				Press(main, "popComTDBack");
				GText gtNext = TextOn(main, 1);
				Assert.Equal(4f, CharFont(gtNext, 0).TextJustification);
				Assert.True(gtNext.VerticalText && GText.RecordFont[1].Vertical);

				// The tool bar's font: No. 4 is 11 points.
				Ctl<ToolStripComboBox>(main, "tsbTextFontSizeCmb").SelectedIndex = 3;
				// popComFontBack carries the tool bar's 11 points to page 1's text and its record,
				// while page 0's text keeps 22 points.
				Press(main, "popComFontBack");
				Assert.Equal(11f, CharFont(gtNext, 0).FontSize);
				Assert.Equal(11f, GText.RecordFont[1].FontSize);
				Assert.Equal(22f, CharFont(TextOn(main, 0), 0).FontSize);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void CommonPopupRefusesAFontThatMakesTheTextWiderThanThePage()
		{
			frmMain main = NewMain();
			try
			{
				// Every page's font at No. 4, 11 points, so the text is typed at that size.
				Ctl<ComboBox>(main, "cb_font").SelectedIndex = 0;
				ToolStripComboBox size = Ctl<ToolStripComboBox>(main, "tsbTextFontSizeCmb");
				// A click as a user makes it, with cb_font at 0, records 11 points for every page
				// before NewText types.
				Call(size.ComboBox, "OnClick", EventArgs.Empty);
				size.SelectedIndex = 3;
				GText gt = NewText(main, "ABCDEF");
				Assert.Equal("ABCDEF", PageText(main, 0));

				// No. 1, 22 points, makes the row wider than the page; it stays lower than the page.
				size.SelectedIndex = 0;
				Click(main, "tsbToolsSelect_Click");
				RightClick(main, gt);
				// Run reports one entry, and the font stays at 11 points, so the text still fits
				// the page width.
				Assert.Single(Run(() => Press(main, "popComFontCurrent")));
				Assert.Equal(11f, CharFont(gt, 0).FontSize);
				Assert.True(gt.Width <= gt.PageValidSize.Width);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FormattingIsKeptThroughSaveAndOpen()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_text_" + Guid.NewGuid().ToString("N") + ".tps");
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				Select(gt, 0, 2);
				Press(main, "tsbTextBold");
				Press(main, "tsbTextShadowBDiagonal");
				Select(gt, 1, 2);
				Click(main, "tbTextSub_Click");
				// Setting the private path lets SaveFile write to it without a file dialog; BF is
				// the driver's binding flags.
				typeof(frmMain).GetField("_strFullDocPath", BF).SetValue(main, path);
				Assert.True((bool)Call(main, "SaveFile"));
				main.Dispose();

				// A new form is given the saved path, and the checks below read the text only
				// after frmMain_Activated has run.
				main = NewMain(path);
				Call(main, "frmMain_Activated", null, EventArgs.Empty);
				gt = TextOn(main, 0);
				Assert.True(CharFont(gt, 0).Bold && CharFont(gt, 0).Shading);
				Assert.Equal(WndAPI.HatchStyles.HS_BDIAGONAL, CharFont(gt, 0).ShadingStyle);
				Assert.True(CharFont(gt, 1).Superscript);
				Assert.Equal(1, Row(gt).charItems[1].subsup);
				// Page records survive too: the bold pressed under the all-pages default is back
				// in RecordFont[0].
				Assert.True(GText.RecordFont[0].Bold);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}
	}
}
