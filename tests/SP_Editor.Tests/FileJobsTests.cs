using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ElnoRa;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The File, View and Help jobs through frmMain's handlers and the dialogs they open: new,
	/// save as, open, exit and closing with the save prompt, image import, print and print
	/// preview to the stand-in printer, zoom, scroll and ruler, help file and About.
	/// </summary>
	[Collection("frmMain")]
	public class FileJobsTests
	{
		static string Tmp(string ext)
		{
			return Path.Combine(Path.GetTempPath(), "sp_file_" + Guid.NewGuid().ToString("N") + ext);
		}

		[Fact]
		public void SaveAsNewAndOpenGoThroughTheirDialogs()
		{
			string path = Tmp(".tps");
			string title = Path.GetFileNameWithoutExtension(path) + " - TP-E Editor";
			frmMain main = NewMain();
			try
			{
				Type(main, "A1");
				Assert.Empty(Run(main, "mniFileSaveAs_Click", PickFile(path)));
				Assert.False((bool)Call(main, "ChangeFile"));
				Assert.Equal(title, main.Text);

				// The toolbar's New asks about the unsaved change; No drops it.
				Type(main, "B");
				Answering("No", () => Ctl<ToolStripButton>(main, "tsbComNew").PerformClick());
				Assert.Equal("", PageText(main, 0));
				Assert.Equal("", Get(main, "_strFullDocPath"));

				Assert.Empty(Run(main, "mniFileOpen_Click", PickFile(path)));
				Assert.Equal("A1", PageText(main, 0));
				Assert.Equal(title, main.Text);
				// The open document is not opened a second time: a message says so.
				Assert.StartsWith("Exclamation:", Assert.Single(Run(main, "mniFileOpen_Click", PickFile(path))));
				Assert.Equal("A1", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void OpenReadsNoTypeADocumentDoesNotHold()
		{
			string path = Tmp(".tps");
			using (FileStream fs = File.Create(path))
			{
				// a right header, then a list holding a framework type no document holds
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(fs, typeof(frmMain).GetField("FILE_GUID", BF).GetValue(null));
				bf.Serialize(fs, typeof(frmMain).GetField("FILE_VERSION_NUMBER", BF).GetValue(null));
				bf.Serialize(fs, new ArrayList { new DirectoryInfo(Path.GetTempPath()) });
			}
			frmMain main = NewMain();
			try
			{
				// the refusal is a message box, and the open document is left as it was
				Assert.Single(Run(main, "mniFileOpen_Click", PickFile(path)));
				Assert.All(Pages(main).Cast<object>(), p => Assert.IsType<GPageItem>(p));
				Assert.Equal((int)Get(main, "_nMaxPageCnt"), Pages(main).Count);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void SaveOverALongerDocumentLeavesNoOldBytes()
		{
			string path = Tmp(".tps");
			frmMain main = NewMain();
			try
			{
				Type(main, "ABC");
				Assert.Empty(Run(main, "mniFileSaveAs_Click", PickFile(path)));
				Click(main, "mniEditUndo_Click");
				Click(main, "mniEditUndo_Click");
				Assert.Equal("A", PageText(main, 0));
				long nLong = new FileInfo(path).Length;
				Assert.Empty(Run(main, "mniFileSave_Click"));
				Assert.True(new FileInfo(path).Length < nLong);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void NewKeepsTheDefaultFace()
		{
			frmMain main = NewMain();
			try
			{
				ToolStripComboBox name = Ctl<ToolStripComboBox>(main, "tsbTextFontNameCmb");
				object face = name.SelectedItem;
				Assert.Empty(Run(main, "mniFileNew_Click"));
				Assert.Equal(face, name.SelectedItem);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ExitAndClosingAskToSave()
		{
			string path = Tmp(".tps");
			frmMain main = NewMain();
			try
			{
				Type(main, "Q");
				// Cancel keeps the window, from the menu and from its close box.
				Assert.Empty(Run(main, "mniFileExit_Click", Answer("Cancel")));
				Answering("Cancel", main.Close);
				Assert.False(main.IsDisposed);

				// Yes asks for a file name, saves and closes.
				Assert.Empty(Run(main, "mniFileExit_Click", Answer("Yes"), PickFile(path)));
				Assert.True(main.IsDisposed);
				main = NewMain(path);
				Call(main, "frmMain_Activated", null, EventArgs.Empty);
				Assert.Equal("Q", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void ImportedImagesFillPagesFromTheCurrentOne()
		{
			// Mono's folder dialog reaches folders below its root, the Desktop.
			string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify), "sp_img_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			using (Bitmap b = new Bitmap(30, 20))
			{
				b.Save(Path.Combine(dir, "a.png"), ImageFormat.Png);
				b.Save(Path.Combine(dir, "b.bmp"), ImageFormat.Bmp);
			}
			File.WriteAllText(Path.Combine(dir, "c.txt"), "not an image");
			frmMain main = NewMain();
			try
			{
				// Two images from the last of the ten pages: one page is added.
				Call(main, "SetCurrentPage", 9);
				Assert.Empty(Run(main, "mniFileImages_Click", f =>
				{
					Control tree = All(f).OfType<TreeView>().First();
					tree.GetType().GetProperty("SelectedPath", BF).SetValue(tree, dir);
					All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "OK").PerformClick();
				}));
				Assert.Equal(11, Pages(main).Count);
				Assert.Empty(Page(main, 8).GraphicsItems.OfType<GImage>());
				foreach (int i in new[] { 9, 10 })
				{
					GImage img = Assert.Single(Page(main, i).GraphicsItems.OfType<GImage>());
					Assert.Equal(Page(main, i).PageValidRect.Location, img.Location);
					Assert.Equal(Math.Min(20f, Page(main, i).PageValidSize.Height), img.Size.Height);
				}
			}
			finally
			{
				main.Dispose();
				Directory.Delete(dir, true);
			}
		}

		/// <summary>The dots of the pages the stand-in printer wrote while the handler ran.</summary>
		static byte[][] Printed(frmMain main, string handler, params Action<Form>[] steps)
		{
			string dir = Path.Combine(Path.GetTempPath(), "sp_fileprint_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("SP_PRINTER_OUT", dir);
			try
			{
				Assert.Empty(Run(main, handler, steps));
				return Directory.GetFiles(dir).OrderBy(f => f).Select(InsertJobsTests.Dots).ToArray();
			}
			finally
			{
				Environment.SetEnvironmentVariable("SP_PRINTER_OUT", null);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void PrintSendsTheSegmentsWithContent()
		{
			frmMain main = NewMain();
			try
			{
				Type(main, "P1");
				Call(main, "SetCurrentPage", 3);
				Type(main, "P4");
				// Print setup, then the print control that prints and closes by itself.
				Assert.Equal(2, Printed(main, "mniFilePrint_Click", f => Ctl<Button>(f, "btnOK").PerformClick(), ClosesByItself).Length);
				Assert.True(Ctl<ToolStripButton>(main, "tsbComPrint").Enabled);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PrintRepeatsASegmentItsRepeatCountOfTimes()
		{
			frmMain main = NewMain();
			try
			{
				Type(main, "ABC");
				Call(main, "SetCurrentPage", 1);
				Type(main, "XYZ");
				// Repeat 3 on the current segment, set on the tape panel.
				Ctl<ComboBox>(main, "cb_repeat").SelectedIndex = 1;
				Ctl<NumericUpDown>(main, "repeatValue").Value = 3;
				byte[][] pages = Printed(main, "mniFilePrint_Click", f => Ctl<Button>(f, "btnOK").PerformClick(), ClosesByItself);
				Assert.Equal(4, pages.Length);
				Assert.NotEqual(pages[0], pages[1]);
				Assert.Equal(pages[1], pages[2]);
				Assert.Equal(pages[1], pages[3]);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void PreviewShowsEverySegmentAndItsPrintPrintsThem()
		{
			frmMain main = NewMain();
			try
			{
				Type(main, "V1");
				string shown = null;
				byte[][] pages = Printed(main, "mniFilePreview_Click", f =>
				{
					shown = Ctl<Label>(f, "lblPage").Text;
					Ctl<Button>(f, "btnPrint").PerformClick();
				}, ClosesByItself);
				Assert.Equal("1 / 10", shown);
				Assert.Equal(10, pages.Length);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ZoomScrollAndMouseMoveTheRuler()
		{
			frmMain main = NewMain();
			try
			{
				Ruler ruler = (Ruler)Get(main, "_ruler");
				CustomPanel view = Ctl<CustomPanel>(main, "pnlView");
				Size range = view.AutoScrollMinSize;

				Ctl<ToolStripComboBox>(main, "tsbComZoom").SelectedIndex = 1;
				Assert.Equal(2f, Get(main, "_fZoom"));
				Assert.Equal(2f, Get(ruler, "_fZoom"));
				Assert.Equal(range.Width * 2, view.AutoScrollMinSize.Width);

				// A wheel notch down: the ruler starts 120 further down; the page is no wider
				// than the view, so across nothing moves.
				Ctl<ToolStripComboBox>(main, "tsbComZoom").SelectedIndex = 3;
				Assert.True(view.AutoScrollMinSize.Width < view.ClientSize.Width);
				Call(view, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
				Assert.Equal(new Point(0, 120), ruler.StartPoint);
				Assert.True(view.AutoScrollPosition.Y < 0);

				Call(main, "pnlView_MouseMove", view, new MouseEventArgs(MouseButtons.None, 0, 100, 80, 0));
				Assert.Equal(new Point(100, 80), ruler.OrientationLine);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void HelpReportsTheMissingFileAndAboutShowsTheVersion()
		{
			frmMain main = NewMain();
			try
			{
				// No help file ships: a message says so.
				Assert.StartsWith("Exclamation:", Assert.Single(Run(main, "mniHelpHelp_Click")));
				string version = null;
				Assert.Empty(Run(main, "mniHelpAbout_Click", f =>
				{
					version = Ctl<Label>(f, "lblVersion").Text;
					Ctl<Button>(f, "btnOK").PerformClick();
				}));
				Assert.Equal("Version: " + typeof(frmMain).Assembly.GetName().Version, version);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
