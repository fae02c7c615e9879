using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// Database merge and Excel import, through frmMain's handlers. The modal dialogs they open
	/// (file dialogs, frmFilter, frmImportExcel) are answered by a timer on the same thread.
	/// </summary>
	[Collection("frmMain")]
	public class DatabaseTests : IDisposable
	{
		// The folder stays: Mono's file dialog starts the next time, in any test, in the last
		// folder used, and falls back to a missing Desktop with a message box.
		readonly string _dir = Path.Combine(Path.GetTempPath(), "sp_db_tests");

		public DatabaseTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			foreach (string f in Directory.GetFiles(_dir))
				File.Delete(f);
		}

		string Csv()
		{
			string path = Path.Combine(_dir, "parts.csv");
			File.WriteAllText(path, "Name,Code\r\n\"Smith, J\",A1\r\nO'Neil,B2\r\nLee,B3\r\n");
			return path;
		}

		string Xls(params string[][] sheets)
		{
			return WriteXls(Path.Combine(_dir, "book.xls"), sheets);
		}

		/// <summary>
		/// Opens the file dialog in the file's folder: Mono's dialog otherwise starts in the last
		/// folder used, which an earlier test has deleted.
		/// </summary>
		static void InFolderOf(frmMain main, string dialog, string path)
		{
			((FileDialog)Get(main, dialog)).InitialDirectory = Path.GetDirectoryName(path);
		}

		void Connect(frmMain main, string path, params Action<Form>[] more)
		{
			InFolderOf(main, "openDataBase", path);
			Assert.Empty(Run(main, "mniFileDbConnect_Click", new[] { PickFile(path) }.Concat(more).ToArray()));
		}

		[Fact]
		public void CsvAndXlsGiveTheirTablesAndRows()
		{
			string csv = Csv();
			Assert.Equal(new[] { "parts.csv" }, DbConnection.GetTableNames(csv, 0));
			string xls = Xls(new[] { "Part,Qty", "X1,3", "X2,4" }, new[] { "Only" });
			Assert.Equal(new[] { "Sheet1", "Sheet2" }, DbConnection.GetTableNames(xls, 0));
			Assert.Empty(DbConnection.GetTableNames(Path.Combine(_dir, "missing.xls"), 0));

			frmMain main = NewMain();
			try
			{
				// A .csv has one table: the list is hidden and the rows are split at the commas,
				// a quoted comma staying in its field.
				Connect(main, csv);
				DataTable dt = (DataTable)Get(main, "_dtTmpTable");
				Assert.Equal(new[] { "Name", "Code" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
				Assert.Equal(3, dt.Rows.Count);
				Assert.Equal("Smith, J", dt.Rows[0]["Name"]);
				Assert.True(((SplitContainer)Get(main, "splDataBase")).Panel1Collapsed);

				// An Excel book lists its sheets and loads the first, its first row naming the fields.
				Connect(main, xls);
				ListBox lsb = (ListBox)Get(main, "lsbDbTable");
				Assert.Equal(new object[] { "Sheet1", "Sheet2" }, lsb.Items.Cast<object>());
				dt = (DataTable)Get(main, "_dtTmpTable");
				Assert.Equal(new[] { "Part", "Qty" }, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
				Assert.Equal(new object[] { "X2", "4" }, dt.Rows[1].ItemArray);

				// A .txt is read with the separator chosen in frmSwitchSeparator.
				string txt = Path.Combine(_dir, "list.txt");
				File.WriteAllText(txt, "Name;Code\nLee;B3\n");
				Connect(main, txt, f =>
				{
					Ctl<RadioButton>(f, "rbnSemicolon").Checked = true;
					Ctl<Button>(f, "btnOK").PerformClick();
				});
				dt = (DataTable)Get(main, "_dtTmpTable");
				Assert.Equal(new object[] { "Lee", "B3" }, dt.Rows[0].ItemArray);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FilterKeepsTheMatchingRows()
		{
			frmMain main = NewMain();
			try
			{
				Connect(main, Csv());
				DataGridView dgv = (DataGridView)Get(main, "dgvData");

				// A value with a quote is matched literally.
				Assert.Empty(Run(main, "tsbDbFilter_Click", f =>
				{
					Ctl<ComboBox>(f, "cmbField").SelectedItem = "Name";
					Ctl<ComboBox>(f, "cmbOperator").SelectedIndex = 0;
					Ctl<TextBox>(f, "txtValue").Text = "O'Neil";
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(new[] { "B2" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()));
				Assert.True(((ToolStripButton)Get(main, "tsbDbFilter")).Checked);

				// Switching the filter off brings every row back.
				Click(main, "tsbDbFilter_Click");
				Assert.Equal(3, dgv.Rows.Count);

				Assert.Empty(Run(main, "tsbDbFilter_Click", f =>
				{
					Ctl<ComboBox>(f, "cmbField").SelectedItem = "Code";
					Ctl<ComboBox>(f, "cmbOperator").SelectedIndex = 7;
					Ctl<TextBox>(f, "txtValue").Text = "B";
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal(new[] { "O'Neil", "Lee" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PastedFieldIsDbTextThatFollowsTheRecord()
		{
			frmMain main = NewMain();
			try
			{
				Connect(main, Csv());
				DataGridView dgv = (DataGridView)Get(main, "dgvData");
				((ToolStripComboBox)Get(main, "tsbDbCaptionCmb")).SelectedIndex = 0;
				dgv.CurrentCell = dgv.Rows[1].Cells[0];

				Click(main, "popDbText_Click");
				GDbText gt = ((IEnumerable)Get(main, "_gItems")).OfType<GDbText>().Single();
				Assert.Equal(new[] { "O'Neil", "B2" }, gt.Items.Select(i => i.Text));
				Assert.Equal(1, gt.RowIndex);

				// Browsing to the next record rewrites the connected text.
				Click(main, "tsbDbNext_Click");
				Assert.Equal(new[] { "Lee", "B3" }, gt.Items.Select(i => i.Text));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ImportExcelPutsEachRowOnItsOwnPage()
		{
			string xls = Xls(new[] { "A-1", "B-2", "C-3" });
			frmMain main = NewMain();
			try
			{
				InFolderOf(main, "openExcelFile", xls);
				Assert.Empty(Run(main, "mniFileImport_Click", PickFile(xls), f => Ctl<Button>(f, "btnOK").PerformClick()));

				string[] texts = Pages(main).Cast<GPageItem>().Take(3)
					.Select(p => p.GraphicsItems.OfType<GText>().Single().paragraphitem[0].ToString()).ToArray();
				Assert.Equal(new[] { "A-1", "B-2", "C-3" }, texts);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
