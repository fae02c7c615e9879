using System.Windows.Forms;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The serial-number panel's number style and the border scope, through frmMain's handler as its combo box calls it.
	/// </summary>
	[Collection("frmMain")]
	public class PanelJobsTests
	{
		// A serial range over the text's second character, as a document read from file holds it.
		static void SerialOnSecondChar(GText gt)
		{
			UpdateRange r = new UpdateRange();
			r.StartSubIndex = 0;
			r.EndSubIndex = 1;
			gt._lsSNRange.Add(r);
		}

		[Fact]
		public void NumberStyleIsKeptPerSegment()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "7");
				ComboBox numtype = Ctl<ComboBox>(main, "cb_numtype");
				numtype.SelectedIndex = 1;
				Assert.Equal(1, GText.DigitTypeRecord[0]);

				// Another segment shows its own style, and the first one gets its style back.
				Call(main, "SetCurrentPage", 1);
				Assert.Equal(0, numtype.SelectedIndex);
				Call(main, "SetCurrentPage", 0);
				Assert.Equal(1, numtype.SelectedIndex);

				// The border button records its style on the segments its own box names.
				Call(main, "SetCurrentPage", 2);
				Type(main, "B");
				Ctl<ComboBox>(main, "cb_trim").SelectedIndex = 1;
				Ctl<ToolStripItem>(main, "tsbTextRim").PerformClick();
				Assert.True(GText.RecordFont[2].Rim);
				Assert.False(GText.RecordFont[1].Rim || GText.RecordFont[3].Rim);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ZeroPaddingFollowsTheEndValueAndIsTakenBack()
		{
			frmMain main = NewMain();
			try
			{
				SerialOnSecondChar(NewText(main, "A7"));
				Ctl<NumericUpDown>(main, "NupCount_Value").Value = 100;
				ComboBox numtype = Ctl<ComboBox>(main, "cb_numtype");
				numtype.SelectedIndex = 1;
				Assert.Equal("A007", PageText(main, 0));
				Assert.Equal(94, GText.nupcountvalue[0]);
				numtype.SelectedIndex = 0;
				Assert.Equal("A7", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
			}
		}

		// A two-line text with a serial number in each line, the second line's range stored first.
		static GText TwoLineSerials(frmMain main)
		{
			GText gt = NewText(main, "A7");
			Click(main, "tsbToolsDLText_Click");
			Type(main, "\rB12");
			UpdateRange r = new UpdateRange();
			r.StartParagraphIndex = r.EndParagraphIndex = 1;
			r.StartSubIndex = 0;
			r.EndSubIndex = 2;
			gt._lsSNRange.Add(r);
			SerialOnSecondChar(gt);
			return gt;
		}

		[Fact]
		public void ZeroPaddingGoesToEachSerialOfATwoLineText()
		{
			frmMain main = NewMain();
			try
			{
				// Padded when the number style is chosen, each number to the end value's digits.
				TwoLineSerials(main);
				NumericUpDown end = Ctl<NumericUpDown>(main, "NupCount_Value");
				ComboBox numtype = Ctl<ComboBox>(main, "cb_numtype");
				end.Value = 100;
				numtype.SelectedIndex = 1;
				Assert.Equal("A007\nB012", PageText(main, 0));

				// Padded before the preview, when the end value changed after the style.
				Call(main, "SetCurrentPage", 1);
				TwoLineSerials(main);
				end.Value = 0;
				numtype.SelectedIndex = 1;
				end.Value = 100;
				Assert.Empty(Run(main, "mniFilePreview_Click", f => f.Close()));
				Assert.Equal("A007\nB012", PageText(main, 1));
				Assert.Equal(89, GText.nupcountvalue[1]);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void EndLetterCountsFromTheSerialLetterAndMustFollowIt()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				SerialOnSecondChar(gt);
				Ctl<RadioButton>(main, "rb_letter").Checked = true;
				ComboBox letter = Ctl<ComboBox>(main, "cb_letter");
				letter.SelectedIndex = 3;
				Assert.Equal(3, GText.nupcountvalue[0]);

				// An end letter before the serial letter is refused and the serial range dropped.
				Answering("OK", () => letter.SelectedIndex = 0);
				Assert.Equal(0, letter.SelectedIndex);
				Assert.Empty(gt._lsSNRange);
				Assert.Equal(0, GText.nupcountvalue[0]);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void EndLetterFollowsEachOfTwoSerialLettersInALine()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "ABC");
				SerialOnSecondChar(gt);
				UpdateRange r = new UpdateRange();
				r.StartSubIndex = 1;
				r.EndSubIndex = 2;
				gt._lsSNRange.Add(r);
				Ctl<RadioButton>(main, "rb_letter").Checked = true;
				// B and C are each a serial letter; F follows both and counts 4 from C.
				Assert.Empty(Run(() => Ctl<ComboBox>(main, "cb_letter").SelectedIndex = 5));
				Assert.Equal(4, GText.nupcountvalue[0]);
				Assert.Equal(2, gt._lsSNRange.Count);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
