using System;
using System.IO;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// File menu jobs whose branches no toolbar test takes: New's Yes answer saves first, and a
	/// cancelled save keeps the document.
	/// </summary>
	[Collection("frmMain")]
	public class MenuJobsTests
	{
		[Fact]
		public void NewSavesTheChangedDocumentFirstUnlessTheSaveIsCancelled()
		{
			string path = Path.Combine(Path.GetTempPath(), "sp_menu_" + Guid.NewGuid().ToString("N") + ".tps");
			frmMain main = NewMain();
			try
			{
				Type(main, "M1");
				// Yes, then Cancel in the save dialog: the document stays as it is.
				Assert.Empty(Run(main, "mniFileNew_Click", Answer("Yes"), Answer("Cancel")));
				Assert.Equal("M1", PageText(main, 0));

				// Yes and a file name: saved, then a blank document.
				Assert.Empty(Run(main, "mniFileNew_Click", Answer("Yes"), PickFile(path)));
				Assert.Equal("", PageText(main, 0));
				Assert.Equal("", Get(main, "_strFullDocPath"));
				main.Dispose();

				main = NewMain(path);
				Call(main, "frmMain_Activated", null, EventArgs.Empty);
				Assert.Equal("M1", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
				File.Delete(path);
			}
		}
	}
}
