using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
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
	/// The database merge jobs DatabaseTests leaves out: changing the data file or table,
	/// disconnecting, browsing, the caption combo, the database-text layout popup, and Excel rows
	/// imported as barcodes.
	/// </summary>
	[Collection("frmMain")]
	public class DatabaseJobsTests : IDisposable
	{
		readonly string _dir = Path.Combine(Path.GetTempPath(), "sp_db_tests");

		public DatabaseJobsTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			foreach (string f in Directory.GetFiles(_dir, "jobs.*"))
				File.Delete(f);
		}

		string Csv()
		{
			string path = Path.Combine(_dir, "jobs.csv");
			File.WriteAllText(path, "Name,Code\r\nSmith,A1\r\nO'Neil,B2\r\nLee,B3\r\n");
			return path;
		}

		string Xls(params string[][] sheets)
		{
			return WriteXls(Path.Combine(_dir, "jobs.xls"), sheets);
		}

		static void Connect(frmMain main, string path)
		{
			((FileDialog)Get(main, "openDataBase")).InitialDirectory = Path.GetDirectoryName(path);
			Assert.Empty(Run(main, "mniFileDbConnect_Click", PickFile(path)));
		}

		/// <summary>The grid's row pasted as database text on the current page.</summary>
		static GDbText Paste(frmMain main, int row)
		{
			DataGridView dgv = (DataGridView)Get(main, "dgvData");
			dgv.CurrentCell = dgv.Rows[row].Cells[0];
			Click(main, "popDbText_Click");
			return ((IEnumerable)Get(main, "_gItems")).OfType<GDbText>().Last();
		}

		static string[] Texts(GDbText gt)
		{
			return gt.Items.Select(i => i.Text).ToArray();
		}

		static string[] Columns(frmMain main)
		{
			return ((DataTable)Get(main, "_dtTmpTable")).Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
		}

		/// <summary>
		/// The select tool, then a right click on the row of the database text, as the user opens
		/// the database-text popup.
		/// </summary>
		static void RightClick(frmMain main, GDbText gt, int row)
		{
			Click(main, "tsbToolsSelect_Click");
			float zoom = (float)Get(main, "_fZoom");
			Panel pnl = (Panel)Get(main, "pnlView");
			Rectangle rc = gt.Items[row].GetBound();
			Call(main, "pnlView_MouseDown", pnl, new MouseEventArgs(MouseButtons.Right, 1,
				(int)((rc.X + rc.Width / 2) * zoom) + pnl.AutoScrollPosition.X, (int)((rc.Y + rc.Height / 2) * zoom) + pnl.AutoScrollPosition.Y, 0));
			((ContextMenuStrip)Get(main, "popDbEdit")).Close();
		}

		[Fact]
		public void ChangingTheFileOrTableAsksFirstAndUnlinksTheTextsOnEveryPage()
		{
			frmMain main = NewMain();
			try
			{
				Connect(main, Csv());
				GDbText gt0 = Paste(main, 0);
				Call(main, "SetCurrentPage", 1);
				GDbText gt1 = Paste(main, 1);

				// No keeps the links and opens no file dialog.
				Assert.Empty(Run(main, "tsbDbOpen_Click", Answer("No")));
				Assert.True(gt0.IsConnected && gt1.IsConnected);

				string xls = Xls(new[] { "Part,Qty", "X1,3" }, new[] { "Tag", "T1" });
				Assert.Empty(Run(main, "tsbDbOpen_Click", Answer("Yes"), PickFile(xls)));
				Assert.False(gt0.IsConnected || gt1.IsConnected);
				Assert.Equal(xls, ((ToolStripItem)Get(main, "ttbDbName")).Text);
				Assert.Equal(new[] { "Part", "Qty" }, Columns(main));

				// Another table in the list asks too; No puts the selection back.
				ListBox lsb = (ListBox)Get(main, "lsbDbTable");
				GDbText gt2 = Paste(main, 0);
				Answering("No", () => lsb.SelectedIndex = 1);
				Assert.Equal(0, lsb.SelectedIndex);
				Assert.True(gt2.IsConnected);
				Answering("Yes", () => lsb.SelectedIndex = 1);
				Assert.Equal(new[] { "Tag" }, Columns(main));
				Assert.False(gt2.IsConnected);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DisconnectedTextsNoLongerFollowRecordsOrCaptions()
		{
			string csv = Csv();
			frmMain main = NewMain();
			try
			{
				Connect(main, csv);
				GDbText old = Paste(main, 1);
				Assert.Empty(Run(main, "tsbDbDisconnect_Click", Answer("Yes")));
				Assert.False(old.IsConnected);
				Assert.True(((SplitContainer)Get(main, "splView")).Panel2Collapsed);
				Assert.True(((ToolStripItem)Get(main, "mniFileDbConnect")).Enabled);

				// Connected again: only the new text follows the caption and the records.
				Connect(main, csv);
				GDbText gt = Paste(main, 1);
				((ToolStripComboBox)Get(main, "tsbDbCaptionCmb")).SelectedIndex = 1;
				Assert.True(gt.HasTitle);
				Assert.Equal(new[] { "Name：O'Neil", "Code：B2" }, Texts(gt));
				Click(main, "tsbDbLast_Click");
				Assert.Equal(new[] { "Name：Lee", "Code：B3" }, Texts(gt));
				Assert.False(old.HasTitle);
				Assert.Equal(new[] { "O'Neil", "B2" }, Texts(old));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FirstPreviousAndLastRecord()
		{
			frmMain main = NewMain();
			try
			{
				Connect(main, Csv());
				GDbText gt = Paste(main, 1);
				Click(main, "tsbDbLast_Click");
				Assert.Equal(new[] { "Lee", "B3" }, Texts(gt));
				Click(main, "tsbDbPre_Click");
				Assert.Equal(new[] { "O'Neil", "B2" }, Texts(gt));
				Click(main, "tsbDbFirst_Click");
				Assert.Equal(new[] { "Smith", "A1" }, Texts(gt));
				// There is nothing before the first record.
				Click(main, "tsbDbPre_Click");
				Assert.Equal(0, gt.RowIndex);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void LayoutPopupSpreadsStacksAndRefontsTheTexts()
		{
			frmMain main = NewMain();
			try
			{
				Connect(main, Csv());
				GDbText[] gts = new GDbText[3];
				for (int i = 0; i < 3; i++)
				{
					Call(main, "SetCurrentPage", i);
					gts[i] = Paste(main, i);
				}
				Call(main, "SetCurrentPage", 1);
				GDbText gt = gts[1];

				// The right-clicked row alone takes the current font.
				RightClick(main, gt, 1);
				((ToolStripButton)Get(main, "tsbTextBold")).Checked = true;
				Click(main, "popDbEditItemFont_Click");
				Assert.Equal(new[] { false, true }, gt.Items.Select(i => i.TextFont.Bold));

				// Disperse spreads the rows over the label's valid area on its own page.
				RectangleF valid = Page(main, 1).PageValidRect;
				Click(main, "popDbEditDisperse_Click");
				Assert.Equal(valid.Location, gt.Items[0].Location);
				Assert.Equal(valid.Bottom, gt.Items[1].Y + gt.Items[1].Size.Height, 1);

				// Auto stacks them again under the first row.
				Click(main, "popDbEditAuto_Click");
				Assert.Equal(gt.Items[0].Y + gt.Items[0].Size.Height, gt.Items[1].Y);

				// The font goes to the following pages, the current one, or all of them.
				((ToolStripButton)Get(main, "tsbTextBold")).Checked = false;
				((ToolStripButton)Get(main, "tsbTextItalic")).Checked = true;
				Func<bool[]> italic = () => gts.Select(g => g.Items.All(i => i.TextFont.Italic)).ToArray();
				Click(main, "popDbEditFontBack_Click");
				Assert.Equal(new[] { false, false, true }, italic());
				Click(main, "popDbEditFontCurrent_Click");
				Assert.Equal(new[] { false, true, true }, italic());
				Click(main, "popDbEditFontAll_Click");
				Assert.Equal(new[] { true, true, true }, italic());
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ImportAsBarcodeMakesOneBarcodePerRowForTheChosenLength()
		{
			string xls = Xls(new[] { "A-1", "B-2" });
			frmMain main = NewMain();
			try
			{
				// The length box applies to every segment.
				((ComboBox)Get(main, "cb_select")).SelectedIndex = 0;
				((FileDialog)Get(main, "openExcelFile")).InitialDirectory = _dir;
				Assert.Empty(Run(main, "mniFileImport_Click", PickFile(xls), f =>
				{
					Ctl<RadioButton>(f, "rbnBarCode").Checked = true;
					Ctl<RadioButton>(f, "radioButton4").Checked = true;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				// The length change is posted to run after the import.
				Application.DoEvents();

				for (int i = 0; i < 2; i++)
				{
					BarCode bc = Page(main, i).GraphicsItems.OfType<BarCode>().Single();
					Assert.Equal(new[] { "A-1", "B-2" }[i], bc.CodeData);
					Assert.Equal(2.2f, bc.Module);
					Assert.Equal(61f, Page(main, i).PageSetup.PageSize.Length);
					Assert.True(Page(main, i).PageRect.Contains(bc.GetBound()));
				}
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
