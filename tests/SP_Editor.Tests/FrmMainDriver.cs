using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MyGraphics;
using Xunit;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The tests that build frmMain share one collection: the text engine keeps static state that
	/// frmMain sets up.
	/// </summary>
	[CollectionDefinition("frmMain")]
	public class FrmMainCollection : ICollectionFixture<FileDialogFolder>
	{
	}

	/// <summary>
	/// Mono's file dialog starts in the last folder used and falls back to the Desktop folder,
	/// with a message box, where that one is gone.
	/// </summary>
	public class FileDialogFolder
	{
		public FileDialogFolder()
		{
			Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop, Environment.SpecialFolderOption.DoNotVerify));
		}
	}

	/// <summary>
	/// frmMain as Program.Main builds it, driven through the handlers its menus and buttons call.
	/// </summary>
	static class FrmMainDriver
	{
		public const BindingFlags BF = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static object Get(object o, string name)
		{
			FieldInfo fi = o.GetType().GetField(name, BF);
			if (fi != null) return fi.GetValue(o);
			return o.GetType().GetProperty(name, BF).GetValue(o);
		}

		public static T Ctl<T>(Form f, string name) where T : class
		{
			return (T)Get(f, name);
		}

		public static object Call(object o, string name, params object[] args)
		{
			return o.GetType().GetMethods(BF).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
		}

		/// <summary>A menu or toolbar handler, as the control's event calls it.</summary>
		public static void Click(frmMain main, string handler)
		{
			typeof(frmMain).GetMethod(handler, BF, null, new[] { typeof(object), typeof(EventArgs) }, null)
				.Invoke(main, new object[] { null, EventArgs.Empty });
		}

		public static frmMain NewMain(params string[] args)
		{
			// The earlier tests' fonts are finalized here, not on the finalizer thread while this
			// window draws: libgdiplus freeing a font beside drawing has corrupted its heap.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			frmMain main = new frmMain(args);
			main.Show();
			Application.DoEvents();
			return main;
		}

		public static ArrayList Pages(frmMain main)
		{
			return (ArrayList)Get(main, "_pageItems");
		}

		public static GPageItem Page(frmMain main, int i)
		{
			return (GPageItem)Pages(main)[i];
		}

		public static string PageText(frmMain main, int i)
		{
			GText gt = Page(main, i).GraphicsItems.OfType<GText>().FirstOrDefault();
			return gt == null ? "" : string.Join("\n", gt.paragraphitem.Cast<ParagraphItem>().Select(p => p.ToString()));
		}

		/// <summary>Characters typed into the view.</summary>
		public static void Type(frmMain main, string s)
		{
			foreach (char c in s) Call(main, "pnlView_OnChar", (uint)c, 1u, 0u);
		}

		/// <summary>
		/// A new text box on the current page, as the text tool makes it, with the characters
		/// typed into it through the view.
		/// </summary>
		public static GText NewText(frmMain main, string text)
		{
			typeof(frmMain).GetMethod("CreateText", BF, null, new[] { typeof(bool), typeof(VerticalTextType) }, null)
				.Invoke(main, new object[] { false, VerticalTextType.Default });
			Type(main, text);
			return (GText)Get(main, "_curGText");
		}

		/// <summary>Characters nFrom to nTo - 1 of the text's first row.</summary>
		public static void Select(GText gt, int nFrom, int nTo)
		{
			gt._urSelectedRange.StartIndex = new CharIndex(0, 0, nFrom - 1);
			gt._urSelectedRange.EndIndex = new CharIndex(0, 0, nTo - 1);
		}

		public static IEnumerable<Control> All(Control c)
		{
			foreach (Control k in c.Controls)
			{
				yield return k;
				foreach (Control x in All(k)) yield return x;
			}
		}

		/// <summary>Types the path into Mono's file dialog and presses its OK button.</summary>
		public static Action<Form> PickFile(string path)
		{
			return f =>
			{
				foreach (Control c in All(f))
					if (c is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.DropDown && cb.Visible)
						cb.Text = path;
				All(f).OfType<Button>().First(b => b.DialogResult == DialogResult.OK || b.Text.Contains("Open") || b.Text.Contains("Save")).PerformClick();
			};
		}

		/// <summary>Writes a workbook of one sheet per array, each row's cells split at the commas.</summary>
		public static string WriteXls(string path, params string[][] sheets)
		{
			NPOI.HSSF.UserModel.HSSFWorkbook wb = new NPOI.HSSF.UserModel.HSSFWorkbook();
			for (int s = 0; s < sheets.Length; s++)
			{
				NPOI.SS.UserModel.ISheet sheet = wb.CreateSheet("Sheet" + (s + 1));
				for (int r = 0; r < sheets[s].Length; r++)
				{
					string[] cells = sheets[s][r].Split(',');
					NPOI.SS.UserModel.IRow row = sheet.CreateRow(r);
					for (int c = 0; c < cells.Length; c++)
						row.CreateCell(c).SetCellValue(cells[c]);
				}
			}
			using (FileStream fs = File.Create(path))
				wb.Write(fs);
			return path;
		}

		/// <summary>Presses the button of a message box (Yes, No, Cancel, OK).</summary>
		public static Action<Form> Answer(string button)
		{
			return f => All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
		}

		/// <summary>
		/// Runs the action (a toolbar click, closing the form) while a timer answers the one
		/// message box it raises.
		/// </summary>
		public static void Answering(string button, Action act)
		{
			Assert.Empty(Run(act, Answer(button)));
		}

		/// <summary>
		/// Runs the handler while a timer hands each new modal form to the next step; a form
		/// beyond the steps (a message box) is closed, with the dialogs before it, and its text
		/// returned.
		/// </summary>
		public static List<string> Run(frmMain main, string handler, params Action<Form>[] steps)
		{
			return Run(() => Click(main, handler), steps);
		}

		/// <summary>The step for the print control, which prints and closes by itself, at times before a tick sees it.</summary>
		public static readonly Action<Form> ClosesByItself = f => { };

		/// <summary>Runs the action (a click, a value set on a control) as Run runs a handler.</summary>
		public static List<string> Run(Action job, params Action<Form>[] steps)
		{
			Queue<Action<Form>> queue = new Queue<Action<Form>>(steps);
			HashSet<Form> seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
			List<string> unexpected = new List<string>();
			List<Form> handled = new List<Form>();
			using (Timer timer = new Timer())
			{
				timer.Interval = 100;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
					{
						if (seen.Contains(f) || !f.Visible) continue;
						seen.Add(f);
						// Run after the tick returns, so that a message box the step raises is
						// seen by the next tick.
						if (queue.Count > 0)
						{
							handled.Add(f);
							f.BeginInvoke(queue.Dequeue(), f);
						}
						else
						{
							unexpected.Add(f.Text + ": " + string.Join(" ", All(f).Select(c => c.Text)));
							f.Close();
							foreach (Form h in handled) h.Close();
						}
						return;
					}
				};
				timer.Start();
				job();
			}
			Assert.DoesNotContain(queue, s => s != ClosesByItself);
			return unexpected;
		}
	}
}
