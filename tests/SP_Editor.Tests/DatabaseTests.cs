using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyGraphics;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace SP_Editor.Tests
{
	/// <summary>
	/// Database merge and Excel import, through frmMain's handlers. The modal dialogs they open
	/// (file dialogs, frmFilter, frmImportExcel) are answered by a timer on the same thread.
	/// </summary>
	[Collection("frmMain")]
	public class DatabaseTests : IDisposable
	{
		const BindingFlags BF = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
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
			string path = Path.Combine(_dir, "book.xls");
			HSSFWorkbook wb = new HSSFWorkbook();
			for (int s = 0; s < sheets.Length; s++)
			{
				ISheet sheet = wb.CreateSheet("Sheet" + (s + 1));
				for (int r = 0; r < sheets[s].Length; r++)
				{
					string[] cells = sheets[s][r].Split(',');
					IRow row = sheet.CreateRow(r);
					for (int c = 0; c < cells.Length; c++)
						row.CreateCell(c).SetCellValue(cells[c]);
				}
			}
			using (FileStream fs = File.Create(path))
				wb.Write(fs);
			return path;
		}

		static object Get(object o, string name)
		{
			FieldInfo fi = typeof(frmMain).GetField(name, BF);
			if (fi != null) return fi.GetValue(o);
			return typeof(frmMain).GetProperty(name, BF).GetValue(o);
		}

		static T Ctl<T>(Form f, string name) where T : class
		{
			return f.GetType().GetField(name, BF).GetValue(f) as T;
		}

		static void Click(object o, string handler)
		{
			typeof(frmMain).GetMethod(handler, BF, null, new[] { typeof(object), typeof(EventArgs) }, null)
				.Invoke(o, new object[] { null, EventArgs.Empty });
		}

		static frmMain NewMain()
		{
			frmMain main = new frmMain(new string[0]);
			main.Show();
			Application.DoEvents();
			return main;
		}

		static IEnumerable<Control> All(Control c)
		{
			foreach (Control k in c.Controls)
			{
				yield return k;
				foreach (Control x in All(k)) yield return x;
			}
		}

		/// <summary>Types the path into the (Mono) file dialog and presses Open.</summary>
		static Action<Form> PickFile(string path)
		{
			return f =>
			{
				foreach (Control c in All(f))
					if (c is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.DropDown && cb.Visible)
						cb.Text = path;
				All(f).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || b.Text.Contains("Open")).PerformClick();
			};
		}

		/// <summary>
		/// Hands each modal form that opens to the next step; any form beyond the steps (a message
		/// box) is closed and its text kept in Unexpected.
		/// </summary>
		sealed class DialogDriver : IDisposable
		{
			readonly Queue<Action<Form>> _steps;
			readonly HashSet<Form> _seen = new HashSet<Form>();
			readonly Timer _timer = new Timer();
			public readonly List<string> Unexpected = new List<string>();

			public DialogDriver(params Action<Form>[] steps)
			{
				_steps = new Queue<Action<Form>>(steps);
				foreach (Form f in Application.OpenForms) _seen.Add(f);
				_timer.Interval = 100;
				_timer.Tick += OnTick;
				_timer.Start();
			}

			void OnTick(object sender, EventArgs e)
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					if (_seen.Contains(f) || !f.Visible) continue;
					_seen.Add(f);
					if (_steps.Count > 0)
					{
						try { _steps.Dequeue()(f); }
						catch (Exception ex) { Unexpected.Add(f.Text + ": " + ex.Message); f.Close(); }
					}
					else
					{
						Unexpected.Add(f.Text + ": " + string.Join(" ", All(f).Select(c => c.Text)));
						f.Close();
					}
					return;
				}
			}

			public void Dispose()
			{
				_timer.Stop();
				_timer.Dispose();
			}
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
			using (DialogDriver d = new DialogDriver(new[] { PickFile(path) }.Concat(more).ToArray()))
			{
				Click(main, "mniFileDbConnect_Click");
				Assert.Empty(d.Unexpected);
			}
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
				using (DialogDriver d = new DialogDriver(f =>
				{
					Ctl<ComboBox>(f, "cmbField").SelectedItem = "Name";
					Ctl<ComboBox>(f, "cmbOperator").SelectedIndex = 0;
					Ctl<TextBox>(f, "txtValue").Text = "O'Neil";
					Ctl<Button>(f, "btnOK").PerformClick();
				}))
				{
					Click(main, "tsbDbFilter_Click");
					Assert.Empty(d.Unexpected);
				}
				Assert.Equal(new[] { "B2" }, dgv.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()));
				Assert.True(((ToolStripButton)Get(main, "tsbDbFilter")).Checked);

				// Switching the filter off brings every row back.
				Click(main, "tsbDbFilter_Click");
				Assert.Equal(3, dgv.Rows.Count);

				using (DialogDriver d = new DialogDriver(f =>
				{
					Ctl<ComboBox>(f, "cmbField").SelectedItem = "Code";
					Ctl<ComboBox>(f, "cmbOperator").SelectedIndex = 7;
					Ctl<TextBox>(f, "txtValue").Text = "B";
					Ctl<Button>(f, "btnOK").PerformClick();
				}))
				{
					Click(main, "tsbDbFilter_Click");
				}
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
				using (DialogDriver d = new DialogDriver(PickFile(xls), f => Ctl<Button>(f, "btnOK").PerformClick()))
				{
					Click(main, "mniFileImport_Click");
					Assert.Empty(d.Unexpected);
				}

				ArrayList pages = (ArrayList)Get(main, "_pageItems");
				string[] texts = pages.Cast<GPageItem>().Take(3)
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
