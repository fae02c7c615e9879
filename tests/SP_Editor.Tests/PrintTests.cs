/*
 * Runs the print path end to end. The setup dialog turns a page range and copy count into a
 * PTDatas. PrintInfo sizes a 12 mm page in dots. frmPrintCtrl sends pages through UsbCtrlFunc to
 * the printer, and the pages it writes are read back as PBM bitmaps and checked dot by dot. Two
 * environment variables steer the printer: SP_PRINTER_OUT names the directory for page files, and
 * SP_PRINTER_STATE makes it report a state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using PrintingControlInfo;
using PrintSetup;
using Xunit;

namespace SP_Editor.Tests
{
	// Print setup and printing through the USB layer to the stand-in printer (stubs/printer),
	// which writes each page it prints to $SP_PRINTER_OUT/page_NNNN.pbm.
	public class PrintTests
	{
		/// <summary>
		/// The text area is 50 - 2 x 1.4 = 47.2 mm by 12 - 2 x 1.93 = 8.14 mm, which
		/// PrintInfoSizesA12mmPageAt8DotsPerMm checks.
		/// </summary>
		static PageSetupInfo Setup12mm()
		{
			return new PageSetupInfo(new PageSizeDatas("A", 50, 12), new PageMarginDatas(1.4f, 1.4f, 1.93f, 1.93f), 1, true);
		}

		// The printers frmMain lists (EnumerateDevs with no HID printer).
		static List<DevInfo> Devices()
		{
			List<DevInfo> devs = new List<DevInfo>();
			// The callback adds one DevInfo for each device path found; the setup test expects
			// exactly one.
			UsbCtrlFunc.EnumrateTpDevs(path => devs.Add(new DevInfo(path)));
			return devs;
		}

		/// <summary>
		/// Searches depth-first through every nested control for the first one with that Name, and
		/// returns null when none matches.
		/// </summary>
		static Control Find(Control parent, string name)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Name == name)
					return c;
				Control found = Find(c, name);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void PrintSetupDialogTakesRangeAndCopies()
		{
			List<DevInfo> devs = Devices();
			Assert.Single(devs);
			PTDatas pt = new PTDatas();
			using (frmPrintSetup_TP frm = new frmPrintSetup_TP())
			{
				frm.Language = LanguageDef.English;
				frm.DevList = devs;
				frm.PageSetup = Setup12mm();
				frm.PrintSetup = pt;
				frm.CurrentPage = 0;
				frm.PageCount = 5;
				// The dialog is shown without a modal loop, so the test can set its controls,
				// click OK itself and then read DialogResult.
				frm.Show();
				((RadioButton)Find(frm, "rdoPart")).Checked = true;
				// The range is one-based: "1,3-4" means pages 1, 3 and 4, which become the
				// zero-based indexes 0, 2 and 3.
				Find(frm, "tbxRange").Text = "1,3-4";
				((NumericUpDown)Find(frm, "nudCopy")).Value = 2;
				((Button)Find(frm, "btnOK")).PerformClick();

				Assert.Equal(DialogResult.OK, frm.DialogResult);
				Assert.Equal(new object[] { 0, 2, 3 }, frm.PrintSetup.PageIndexs.ToArray());
				Assert.Equal(2, frm.PrintSetup.Copy);
				// OK also fills in DPI and Page_Scale, which are 8 and 2 for this setup.
				Assert.Equal(8f, frm.PrintSetup.DPI);
				Assert.Equal(2f, frm.PrintSetup.Page_Scale);
			}
		}

		[Fact]
		public void PrintSetupDialogPrintsAllAfterARangePrint()
		{
			// Settings kept from a range print; the dialog opens on "all", and OK takes every page.
			PTDatas pt = new PTDatas();
			pt.PrintAll = false;
			using (frmPrintSetup_TP frm = new frmPrintSetup_TP())
			{
				frm.Language = LanguageDef.English;
				frm.DevList = Devices();
				frm.PageSetup = Setup12mm();
				frm.PrintSetup = pt;
				frm.CurrentPage = 0;
				frm.PageCount = 3;
				frm.Show();
				// Run's result must be empty: the click goes through with nothing for the driver
				// to report.
				Assert.Empty(FrmMainDriver.Run(() => ((Button)Find(frm, "btnOK")).PerformClick()));

				Assert.Equal(DialogResult.OK, frm.DialogResult);
				Assert.Equal(new object[] { 0, 1, 2 }, frm.PrintSetup.PageIndexs.ToArray());
			}
		}

		[Fact]
		public void PrintSetupCloneIsIndependent()
		{
			PTDatas pt = new PTDatas();
			pt.PageIndexs.Add(1);
			// The clone must not share its PageIndexs list: adding 2 to the copy leaves the
			// original holding only 1, and the original's Copy stays at its default of 1.
			PTDatas copy = pt.Clone();
			copy.PageIndexs.Add(2);
			copy.Copy = 5;
			Assert.Equal(new object[] { 1 }, pt.PageIndexs.ToArray());
			Assert.Equal(1, pt.Copy);
			Assert.Equal(new object[] { 1, 2 }, copy.PageIndexs.ToArray());
		}

		[Fact]
		public void StatusRegistersReadTheirBits()
		{
			byte[] b = { 0x0A, 0x20, 0x84, 0x03 };
			// Each register is read from the array starting at the given offset: SystemState_REG
			// from 0, MSTA_REG from 2.
			SystemState_REG ss = SystemState_REG.FromBytes(b, 0);
			Assert.True(ss.MatIn);
			Assert.True(ss.CoverOpen);
			Assert.True(ss.HeadPush);
			Assert.False(ss.Prting);
			MSTA_REG ms = MSTA_REG.FromBytes(b, 2);
			Assert.True(ms.LabEnd);
			Assert.True(ms.Ok);
			Assert.True(ms.RibEnd);
			Assert.True(ms.RibRdErr);
			Assert.False(ms.LabRdErr);
			// Too short: nothing set.
			Assert.False(MSTA_REG.FromBytes(b, 3).RibEnd);
		}

		[Fact]
		public void PrintInfoSizesA12mmPageAt8DotsPerMm()
		{
			PTDatas pt = new PTDatas();
			pt.DPI = 8;
			// At 8 dots per mm, 47.2 mm gives 377.6, rounded to 378 columns, and 8.14 mm gives
			// 65.12, rounded to 65 dots per line.
			PrintInfo info = new PrintInfo(Setup12mm(), pt);
			// 47.2 x 8.14 mm of text area.
			Assert.Equal(new Size(378, 65), info.PageInfo.PageSize);
			Assert.Equal(378, info.PageInfo.ColumnCount);
			Assert.Equal(65, info.PageInfo.PointPerLine);
			Assert.Equal(378 * 12, info.PageInfo.BufferSize);
			Assert.Equal(9, info.FrameCount);
			Assert.Equal(3, info.PageInfo.WidthType);
			Assert.Equal(0, info.PageInfo.Offset.Y);
		}

		// A 12 mm page with a black 20 x 10 point rectangle x points into its text area.
		static GPageItem PageWithRectangle(float x)
		{
			GPageItem page = new GPageItem();
			page.PageSetup = Setup12mm();
			GRectangle rect = new GRectangle();
			// The position is in points relative to the page's valid rectangle, so x counts from
			// the text area's left edge and the rectangle sits 10 points below its top.
			rect.Position = new PointF(page.PageValidRect.X + x, page.PageValidRect.Y + 10);
			rect.Size = new SizeF(20, 10);
			rect.SetFillColor(Color.Black);
			rect.IsSelected = false;
			page.GraphicsItems.Add(rect);
			return page;
		}

		static DialogResult Print(PTDatas pt, ArrayList pages)
		{
			using (frmPrintCtrl frm = new frmPrintCtrl())
			{
				frm.Language = LanguageDef.English;
				frm.DevList = Devices();
				frm.PrintSetup = pt;
				frm.PageItems = pages;
				// ShowDialog returns once printing ends: OK when the pages went out, Abort when
				// the printer state stopped it.
				return frm.ShowDialog();
			}
		}

		// Dot (x, y) of a printed page: x along the tape, y across it.
		static bool Dot(byte[] pbm, int x, int y)
		{
			// Skips the three header lines by counting newlines; at ends just past the third,
			// where the pixel data starts.
			int at = 0;
			for (int nl = 0; nl < 3; at++)
				if (pbm[at] == '\n')
					nl++;
			// "P4", the comment with the page register, "width height".
			string[] header = System.Text.Encoding.ASCII.GetString(pbm, 0, at).Split('\n');
			int w = int.Parse(header[2].Split(' ')[0]);
			// P4 rows pack 8 dots per byte, high bit first, padded to whole bytes. For a width of
			// 400, a row is 50 bytes, and dot x = 100 is bit 0x08 of byte 12 in its row.
			return (pbm[at + y * ((w + 7) / 8) + x / 8] & (0x80 >> (x % 8))) != 0;
		}

		static string OutDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "sp_print_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// Each call makes a new empty directory, so the file count sees only this test's
			// pages.
			Environment.SetEnvironmentVariable("SP_PRINTER_OUT", dir);
			return dir;
		}

		[Fact]
		public void PrintsPagesAndCopiesAsDots()
		{
			string dir = OutDir();
			PTDatas pt = new PTDatas();
			pt.Copy = 2;
			pt.PageIndexs.Add(0);
			pt.PageIndexs.Add(1);
			Assert.Equal(DialogResult.OK, Print(pt, new ArrayList { PageWithRectangle(40), PageWithRectangle(100) }));

			// Files are named page_NNNN, so sorting by name gives print order.
			string[] files = Directory.GetFiles(dir, "page_*.pbm");
			Array.Sort(files);
			// Two pages times two copies. Because copies follow their page, files 0 and 1 hold the
			// first page and files 2 and 3 the second, so [1] and [2] compare one of each.
			Assert.Equal(4, files.Length);
			// Copies follow their page; at 2 dots per point the first rectangle covers dots
			// 80-120 x 20-40, the second 200-240.
			byte[] first = File.ReadAllBytes(files[1]), second = File.ReadAllBytes(files[2]);
			Assert.True(Dot(first, 100, 30));
			Assert.False(Dot(first, 220, 30));
			Assert.False(Dot(first, 100, 50));
			Assert.True(Dot(second, 220, 30));
			Assert.False(Dot(second, 100, 30));
		}

		[Fact]
		public void ImgConverterReadsIndexedAnd32BitBitmapsAsDots()
		{
			// White 10x4 pictures whose bottom row, the first one stored, starts with three black
			// pixels: one 1-bit, one 32-bit.
			Bitmap mono = new Bitmap(10, 4, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
			System.Drawing.Imaging.BitmapData bd = mono.LockBits(new Rectangle(0, 0, 10, 4), System.Drawing.Imaging.ImageLockMode.WriteOnly, mono.PixelFormat);
			// Every byte is white except the first byte of the fourth locked row, 0x1F, whose
			// three high bits are clear and therefore black under the default 1-bit palette.
			for (int i = 0; i < bd.Stride * 4; i++)
				System.Runtime.InteropServices.Marshal.WriteByte(bd.Scan0, i, i == bd.Stride * 3 ? (byte)0x1F : (byte)0xFF);
			mono.UnlockBits(bd);
			Bitmap argb = new Bitmap(10, 4);
			using (Graphics g = Graphics.FromImage(argb))
			{
				g.Clear(Color.White);
				g.FillRectangle(Brushes.Black, 0, 3, 3, 1);
			}
			foreach (Bitmap bmp in new[] { mono, argb })
			{
				SelriZo.ImgConverter ic = new SelriZo.ImgConverter();
				try
				{
					ic.SetImg(bmp);
					// Both pictures must give the same bytes, so the indexed palette and the
					// 32-bit colours are read alike.
					Assert.Equal(new byte[] { 7, 0, 0, 0, 0, 0 }, ic.GetBytes(128, 0, 3));
					// All four rows, the top one included.
					Assert.Equal(8, ic.GetBytes(128, 0, 4).Length);
				}
				finally
				{
					ic.Dispose();
				}
			}
		}

		[Fact]
		public void CoverOpenStopsPrintingWithItsMessage()
		{
			string dir = OutDir();
			string message = null;
			Timer timer = new Timer();
			timer.Interval = 100;
			// Mono's message box is a form that keeps its text in msgbox_text.
			timer.Tick += (s, e) =>
			{
				// The tick runs on the UI thread while ShowDialog's loop is active. It reads the
				// text of the first open message box through reflection and closes the box, so the
				// print dialog is not left waiting.
				foreach (Form f in Application.OpenForms)
				{
					if (f.GetType().Name.Contains("MessageBox"))
					{
						FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						message = (string)fi.GetValue(f);
						f.Close();
						break;
					}
				}
			};
			// Makes the printer report an open cover. The finally block clears the variable, so
			// later prints in the same process don't see that state.
			Environment.SetEnvironmentVariable("SP_PRINTER_STATE", "cover-open");
			try
			{
				timer.Start();
				PTDatas pt = new PTDatas();
				pt.PageIndexs.Add(0);
				Assert.Equal(DialogResult.Abort, Print(pt, new ArrayList { PageWithRectangle(40) }));
			}
			finally
			{
				timer.Stop();
				Environment.SetEnvironmentVariable("SP_PRINTER_STATE", null);
			}
			Assert.Contains("Cover is open", message);
			// Nothing was printed, so the output directory stays empty.
			Assert.Empty(Directory.GetFiles(dir));
		}
	}
}
