/*
 * Drives frmMain's insert, spacing, segment-delete and export handlers by name through
 * FrmMainDriver. Each dialog they open is answered by a lambda that sets its controls and presses
 * a button. The form's private state is then read back by reflection to check the result. Every
 * test builds a fresh form with NewMain and disposes it in finally, and the export tests also
 * delete their temporary file there. The Collection attribute puts all frmMain test classes in one
 * xUnit collection, so they run one after another; GText's serial number tables, for one, are
 * static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The Insert, spacing, segment and export dialogs, through frmMain's handlers. The modal
	/// dialogs they open are answered by a timer on the same thread.
	/// </summary>
	[Collection("frmMain")]
	public class DialogsTests
	{
		[Fact]
		public void BarCodeFromTheDialogIsPlacedAfterTheText()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "A");
				Assert.Empty(Run(main, "mniInsertBarCode_Click_1", f =>
				{
					Ctl<TextBox>(f, "txtData").Text = "12345";
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				BarCode bc = (BarCode)Page(main, (int)Get(main, "_nCurrentPage")).GraphicsItems[0];
				Assert.Equal("12345", bc.CodeData);
				Assert.Equal(BarCodeSet.BarCodeSymbology.Code128, bc.Symbology);
				Assert.True(bc.Width > 0);
				// The bar code is placed just right of the text box, one unit past the right edge
				// of the text's bound.
				Assert.Equal(gt.GetBound().Right + 1, bc.Position.X);

				// Data the symbology refuses keeps the dialog open with an error.
				List<string> msgs = Run(main, "mniInsertBarCode_Click_1", f =>
				{
					// EAN13 is chosen by its list text. Since ABC is not digits, OK reports one
					// message and leaves the dialog up, so the answer has to close it.
					Ctl<ComboBox>(f, "cmbType").SelectedItem = "EAN13";
					Ctl<TextBox>(f, "txtData").Text = "ABC";
					Ctl<Button>(f, "btnOK").PerformClick();
					f.Close();
				});
				Assert.Single(msgs);
				// There is still only the first bar code, so the refused dialog added nothing.
				Assert.Single(Page(main, (int)Get(main, "_nCurrentPage")).GraphicsItems.OfType<BarCode>());
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PageFrameSpansTheValidArea()
		{
			frmMain main = NewMain();
			try
			{
				Assert.Empty(Run(main, "mniInsertPageFrame_Click", f =>
				{
					Ctl<RadioButton>(f, "rbWide").Checked = true;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				GPageItem page = Page(main, (int)Get(main, "_nCurrentPage"));
				PageFrame frame = ((IEnumerable)Get(main, "_gItems")).OfType<PageFrame>().Single();
				// The wide radio button gives FrameType.WideVeins. The frame sits at the valid
				// area's corner and is one unit narrower than the valid width.
				Assert.Equal(FrameType.WideVeins, frame.FrameType);
				Assert.Equal(page.PageValidRect.Location, frame.Position);
				Assert.Equal(page.PageValidSize.Width - 1, frame.Size.Width);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SymbolGoesIntoTheCurrentText()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "A");
				Assert.Empty(Run(main, "mniInsertSymbol_Click", f =>
				{
					ListBox lst = Ctl<ListBox>(f, "lstSymbols");
					// The symbol is chosen by its list text. Insert leaves the dialog open, which
					// is why the answer closes it.
					lst.SelectedItem = "℃";
					Ctl<Button>(f, "btnInsert").PerformClick();
					f.Close();
				}));
				// The edited text stays current and gains the symbol after its A.
				Assert.Same(gt, Get(main, "_curGText"));
				Assert.Equal("A℃", gt.paragraphitem[0].ToString());
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SignOfAGroupIsInsertedWithItsShape()
		{
			frmMain main = NewMain();
			try
			{
				// Group 3 is the road traffic signs; its shape is a ring.
				Assert.Empty(Run(main, "mniInsPicSigns_Click", f =>
				{
					Ctl<ComboBox>(f, "cmbType").SelectedIndex = 3;
					// DoEvents runs the messages queued by the selection change before OK is
					// pressed.
					Application.DoEvents();
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				GSigns sign = ((IEnumerable)Get(main, "_gItems")).OfType<GSigns>().Single();
				// The expected shape is read straight from the data controller by group and item
				// name, so its path points can be compared with the sign's.
				SPDATA.MyGraphicsPath shape = (SPDATA.MyGraphicsPath)SPDATA.SPDataController.GetItem("道路交通标志", "001");
				Assert.Equal("道路交通标志", sign.GroupName);
				Assert.Equal("001", sign.ItemName);
				Assert.Equal(shape.GPath.PathPoints, sign.GPath.PathPoints);
				Assert.Equal(Page(main, (int)Get(main, "_nCurrentPage")).PageValidRect.Location, sign.Location);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void CharacterSpacingFromTheDialogIsApplied()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "A");
				Assert.Empty(Run(main, "popTextJustification_Click", f =>
				{
					// A value of 6 in the spacing box ends up both in the TextJustification field
					// and in what GetTextJustification reports.
					Ctl<NumericUpDown>(f, "nudValue").Value = 6;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(6f, gt.TextJustification);
				Assert.Equal(6f, gt.GetTextJustification().Value);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DeletingSegmentsTwoToThreeOfFourLeavesTwo()
		{
			frmMain main = NewMain();
			try
			{
				// A new document has ten segments: 5 to 10 go first, then 2 to 3 of the four left.
				Assert.Empty(Run(main, "popTextDelete_Range_Click", f =>
				{
					// Indexes are zero-based, so 4 and 9 name segments 5 to 10 and remove six of
					// ten, leaving 4. Indexes 1 and 2 then remove the middle two of those four,
					// leaving 2.
					Ctl<ComboBox>(f, "cmbStart").SelectedIndex = 4;
					Ctl<ComboBox>(f, "cmbEnd").SelectedIndex = 9;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(4, (int)Get(main, "_nMaxPageCnt"));
				// The first and last page objects are kept so the test can show that the survivors
				// are the same objects, not rebuilt ones.
				GPageItem first = Page(main, 0), last = Page(main, 3);
				Assert.Empty(Run(main, "popTextDelete_Range_Click", f =>
				{
					Ctl<ComboBox>(f, "cmbStart").SelectedIndex = 1;
					Ctl<ComboBox>(f, "cmbEnd").SelectedIndex = 2;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(2, (int)Get(main, "_nMaxPageCnt"));
				Assert.Equal(2, ((ArrayList)Get(main, "_pageItems")).Count);
				Assert.Same(first, Page(main, 0));
				Assert.Same(last, Page(main, 1));

				// An end before the start is refused and nothing is deleted.
				List<string> msgs = Run(main, "popTextDelete_Range_Click", f =>
				{
					Ctl<ComboBox>(f, "cmbStart").SelectedIndex = 1;
					Ctl<ComboBox>(f, "cmbEnd").SelectedIndex = 0;
					Ctl<Button>(f, "btnOK").PerformClick();
					// The refusal leaves the dialog open, so the answer closes it itself.
					f.Close();
				});
				Assert.Single(msgs);
				Assert.Equal(2, (int)Get(main, "_nMaxPageCnt"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ExportWritesTheTpfRecords()
		{
			// A unique temporary name keeps parallel runs apart, and finally deletes the file.
			string path = Path.Combine(Path.GetTempPath(), "sp_export_" + Guid.NewGuid().ToString("N") + ".tpf");
			frmMain main = NewMain();
			try
			{
				// Text on the first two of the ten segments; the empty ones are not exported.
				NewText(main, "A");
				// SetCurrentPage(int) is looked up by its exact signature with the driver's BF
				// binding flags, which is what Call does in the next test.
				typeof(frmMain).GetMethod("SetCurrentPage", BF, null, new[] { typeof(int) }, null).Invoke(main, new object[] { 1 });
				NewText(main, "B");

				Assert.Empty(Run(main, "mniFileExport_Click",
					f =>
					{
						// The first answer is the export dialog with cut on. The second is the
						// save dialog: its file name box is the visible editable combo box, and
						// its save button is found by its OK result or its text.
						Ctl<CheckBox>(f, "chkCut").Checked = true;
						Ctl<Button>(f, "btnOK").PerformClick();
					},
					f =>
					{
						foreach (Control c in All(f))
							if (c is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.DropDown && cb.Visible)
								cb.Text = path;
						All(f).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || b.Text.Contains("Save")).PerformClick();
					}));

				byte[] file = File.ReadAllBytes(path);
				// The file opens with a 29-byte ASCII tag.
				Assert.Equal("Tp series printer files v1.00", Encoding.ASCII.GetString(file, 0, 29));
				// Common header: Cut 1, two page records; then the records, 8 bytes each.
				Assert.Equal(1, file[32 + 1]);
				Assert.Equal(2, file[32 + 4]);
				// The total length is a little-endian 16-bit value at header offsets 8 and 9.
				int totallen = file[32 + 8] | file[32 + 9] << 8;
				for (int i = 0; i < 2; i++)
				{
					// Records start at byte 42 and take 8 bytes each, so two of them end at byte
					// 58, where the content starts. Record i holds i as a 16-bit value, i again at
					// byte 2, and 1 at byte 7.
					int r = 42 + 8 * i;
					Assert.Equal(i, file[r] | file[r + 1] << 8);
					Assert.Equal(i, file[r + 2]);
					Assert.Equal(1, file[r + 7]);
				}
				// Content: each page's characters and a line feed, then the terminator.
				Assert.Equal(new byte[] { (byte)'A', 0x0A, (byte)'B', 0x0A, 0 }, file.Skip(58).ToArray());
				// The five content bytes are A, line feed, B, line feed and the terminator.
				Assert.Equal(5, totallen);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void ExportWritesOneRecordPerSegmentFromItsTextWithContent()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_export_" + Guid.NewGuid().ToString("N") + ".tpf");
			frmMain main = NewMain();
			try
			{
				// Segment 0 holds two texts "A"; segment 1 an "A" and then an empty text.
				GText a = NewText(main, "A");
				// Copies of the text go straight into the page lists, without any handler.
				Page(main, 0).GraphicsItems.Add(a.Copy());
				Call(main, "SetCurrentPage", 1);
				NewText(main, "");
				// Inserting at 0 puts the A ahead of segment 1's empty text.
				Page(main, 1).GraphicsItems.Insert(0, a.Copy());

				Assert.Empty(Run(main, "mniFileExport_Click",
					f => Ctl<Button>(f, "btnOK").PerformClick(),
					PickFile(path)));

				byte[] file = File.ReadAllBytes(path);
				Assert.Equal(2, file[32 + 4]);
				// There are two records, one per segment, each with a single A. The second A on
				// segment 0 and the empty text on segment 1 add nothing.
				Assert.Equal(new byte[] { (byte)'A', 0x0A, (byte)'A', 0x0A, 0 }, file.Skip(58).ToArray());
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}
	}
}
