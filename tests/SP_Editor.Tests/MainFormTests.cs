using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// frmMain as Program.Main builds it: the new document, typing into a text box, saving and
	/// opening a .tps file.
	/// </summary>
	[Collection("frmMain")]
	public class MainFormTests
	{
		[Fact]
		public void NewDocumentHoldsEmptySegmentsAndCountsAsUnchanged()
		{
			frmMain main = NewMain();
			try
			{
				int n = (int)Get(main, "_nMaxPageCnt");
				Assert.Equal(n, Pages(main).Count);
				Assert.Equal(n, GText.RecordFont.Count);
				Assert.All(Enumerable.Range(0, n), i => Assert.Equal("", PageText(main, i)));
				// the editor opens a text box on the first segment, ready for typing
				Assert.NotNull(Get(main, "_curGText"));
				Assert.NotEqual(-1, ((ToolStripComboBox)Get(main, "tsbTextFontNameCmb")).SelectedIndex);
				Assert.False((bool)Call(main, "ChangeFile"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void TextToolTakesTypedCharacters()
		{
			frmMain main = NewMain();
			try
			{
				((ToolStripButton)Get(main, "tsbToolsText")).PerformClick();
				Type(main, "AB1");
				Assert.Equal("AB1", PageText(main, 0));
				// Backspace (8) removes the last character.
				Type(main, "\b");
				Assert.Equal("AB", PageText(main, 0));
				Assert.True((bool)Call(main, "ChangeFile"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void MenuLetterTypedIntoTheViewGoesToTheTextAlone()
		{
			frmMain main = NewMain();
			try
			{
				((ToolStripButton)Get(main, "tsbToolsText")).PerformClick();
				Control view = Ctl<Control>(main, "pnlView");
				// 'e' (the Edit menu's mnemonic) without Alt, as the message loop hands a WM_CHAR
				// to the view
				Message m = Message.Create(view.Handle, 0x0102, (IntPtr)'e', (IntPtr)1);
				view.PreProcessControlMessage(ref m);
				Assert.Equal("e", PageText(main, 0));
				Assert.False(Ctl<ToolStripMenuItem>(main, "mnuEdit").DropDown.Visible);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SavedFileOpensWithTheSamePagesAndText()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_main_" + Guid.NewGuid().ToString("N") + ".tps");
			frmMain main = NewMain();
			try
			{
				Type(main, "L1");
				Call(main, "SetCurrentPage", 2);
				Type(main, "X9");
				int nPages = Pages(main).Count;
				// the file name a Save As dialog would return
				typeof(frmMain).GetField("_strFullDocPath", BF).SetValue(main, path);
				Assert.True((bool)Call(main, "SaveFile"));
				Assert.False((bool)Call(main, "ChangeFile"));
				main.Dispose();

				// a file given on the command line is opened when the form is first activated
				main = NewMain(path);
				Call(main, "frmMain_Activated", null, EventArgs.Empty);
				Assert.Equal(nPages, Pages(main).Count);
				Assert.Equal("L1", PageText(main, 0));
				Assert.Equal("X9", PageText(main, 2));
				Assert.Equal("", PageText(main, 1));
				Assert.StartsWith(Path.GetFileNameWithoutExtension(path), main.Text.Split('/').Last());
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void OpenRefusesAFileOfAnotherKind()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_main_" + Guid.NewGuid().ToString("N") + ".tps");
			using (FileStream fs = File.Create(path))
			{
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(fs, "{00000000-0000-0000-0000-000000000000}");
			}
			frmMain main = NewMain();
			try
			{
				// the refusal is a message box
				Assert.Single(Run(() => Assert.False((bool)Call(main, "LoadFile", path))));
				// the open document is left as it was
				Assert.Equal((int)Get(main, "_nMaxPageCnt"), Pages(main).Count);
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}

		[Fact]
		public void BinderFindsTypesOfTheFormerLibraries()
		{
			LegacyTpsBinder binder = new LegacyTpsBinder();
			// a page saved when the shapes lived in their own MyGraphics assembly
			Assert.Equal(typeof(GPageItem), binder.BindToType("MyGraphics, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", "MyGraphics.GPageItem"));
			// a generic list whose argument names the former PageSetup assembly
			Assert.Equal(typeof(List<PageSetupInfo>), binder.BindToType("mscorlib",
				"System.Collections.Generic.List`1[[PageSetup.PageSetupInfo, PageSetup, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]]"));
			Assert.Equal(typeof(string), binder.BindToType(typeof(string).Assembly.FullName, "System.String"));
			// a type no document holds, alone or as a generic argument, is not bound
			Assert.Throws<SerializationException>(() => binder.BindToType(typeof(DirectoryInfo).Assembly.FullName, "System.IO.DirectoryInfo"));
			Assert.Throws<SerializationException>(() => binder.BindToType("mscorlib", "System.Collections.Generic.List`1[[System.IO.DirectoryInfo, mscorlib]]"));
		}

		[Fact]
		public void AutomaticLengthFollowsTheTextWidth()
		{
			frmMain main = NewMain();
			try
			{
				// a fixed-length segment keeps its length
				float fixedLength = ((GPageItem)Pages(main)[1]).PageSetup.PageSize.Length;
				Assert.True((bool)Call(main, "AutoAddPaste", new int[] { 1, 13 }));
				Assert.Equal(fixedLength, ((GPageItem)Pages(main)[1]).PageSetup.PageSize.Length);
				Ctl<CheckBox>(main, "chkAutoLength").Checked = true;
				// 6 mm take 13 points of text; every 4 points more add 1 mm, rounded up by half
				Assert.True((bool)Call(main, "AutoAddPaste", new int[] { 1, 13 }));
				Assert.Equal(6f, ((GPageItem)Pages(main)[1]).PageSetup.PageSize.Length);
				Assert.True((bool)Call(main, "AutoAddPaste", new int[] { 1, 53 }));
				Assert.Equal(16.5f, ((GPageItem)Pages(main)[1]).PageSetup.PageSize.Length);
				// past the longest segment (100 mm) nothing changes
				Assert.False((bool)Call(main, "AutoAddPaste", new int[] { 1, 389 }));
				Assert.Equal(16.5f, ((GPageItem)Pages(main)[1]).PageSetup.PageSize.Length);
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
