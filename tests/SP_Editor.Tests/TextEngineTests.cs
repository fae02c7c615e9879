/*
 * Drives GText through the same entry points the editor uses: typed characters, command keys,
 * mouse drags, paste and format properties. Each test then checks the paragraph text, the X
 * positions of characters and what Undo and Redo bring back. Make resets the static state shared
 * by GText and RowItem before building each instance, so an earlier test cannot leak into a later
 * one. Drag and Row only ever work on the first row of the first paragraph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;
using Xunit;

namespace SP_Editor.Tests
{
	// A GText on a panel, set up the way frmMain sets it up: one page in manual length mode, the
	// page font in GText.RecordFont, keys through OnChar and the mouse through OnMouse*. Korean is
	// a language the engine shows no message boxes for, so a failed step shows in the text.
	public class TextEngineTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so each test gets its own host panel.
		/// </summary>
		Panel _pnl = new Panel();

		GText Make(float fValidWidth, int nRowCnt)
		{
			// These statics are shared by every GText and RowItem, so they are reset here. The
			// one-element arrays match the single page at index 0.
			RowItem.selectauto = new int[1];
			RowItem.currentpage = 0;
			RowItem.adddelegate = n => 1;
			GText.RecordFont = new List<TFont> { new TFont("Arial", 10) };
			GText.nupcountvalue = new int[1];
			GText.SNOprator = false;
			// A row count of 1 uses the constructor without a count. The two-line tests pass 2.
			GText gt = nRowCnt == 1 ? new GText(_pnl, new Point(20, 20), new TFont("Arial", 10))
				: new GText(_pnl, new Point(20, 20), new TFont("Arial", 10), nRowCnt);
			gt.Language = LanguageDef.LAN_KOR;
			// The width is the limit that AutoTruncation and the page-width refusal test against.
			gt.PageValidSize = new SizeF(fValidWidth, 60);
			gt.FontCallBack = tf => { };
			// Later tests call BeginEdit(1, 0) to type into the second line, so the first argument
			// picks the line.
			gt.BeginEdit(0, 0);
			return gt;
		}

		static void Type(GText gt, string s)
		{
			foreach (char c in s)
			{
				// Each character is a separate call, so each becomes its own undo step: two Undo
				// calls on "AB7" leave "A".
				gt.OnChar(c, 1, 0, null, null);
			}
		}

		static string Text(GText gt, int nParagraph = 0)
		{
			// A paragraph's ToString includes any '\r' row breaks, as the paste test shows.
			return gt.paragraphitem[nParagraph].ToString();
		}

		static RowItem Row(GText gt)
		{
			return gt.paragraphitem[0].GetRow(0);
		}

		// Presses just right of the left edge of character nFrom of the first row and drags to
		// character nTo; an index past the end means the end of the row.
		static void Drag(GText gt, int nFrom, int nTo)
		{
			RowItem row = Row(gt);
			// Aiming at the vertical middle keeps the pointer inside the row's height.
			int y = row.Y + row.Height / 2;
			// The extra pixel lands the press inside character nFrom rather than on its boundary
			// with the one before it.
			int xFrom = nFrom < row.Length ? row.charItems[nFrom].X + 1 : row.X + row.Width;
			int xTo = nTo < row.Length ? row.charItems[nTo].X + 1 : row.X + row.Width;
			gt.OnMouseMove(null, new MouseEventArgs(MouseButtons.None, 0, xFrom, y, 0));
			gt.OnMouseDown(null, new MouseEventArgs(MouseButtons.Left, 1, xFrom, y, 0));
			gt.OnMouseMove(null, new MouseEventArgs(MouseButtons.Left, 0, xTo, y, 0));
			gt.OnMouseUp(null, new MouseEventArgs(MouseButtons.Left, 1, xTo, y, 0));
		}

		[Fact]
		public void TypingIsUndoneAndRedone()
		{
			GText gt = Make(300, 1);
			Type(gt, "AB7");
			Assert.Equal("AB7", Text(gt));
			Assert.True(Row(gt).charItems[0].X < Row(gt).charItems[1].X);
			// Characters sit edge to edge: each X equals the previous X plus that character's
			// width.
			Assert.Equal(Row(gt).charItems[1].X + Row(gt).GetCharWidth(1), Row(gt).charItems[2].X);

			gt.Undo();
			gt.Undo();
			Assert.Equal("A", Text(gt));
			gt.Redo();
			Assert.Equal("AB", Text(gt));
			// Code 8 is backspace and removes the "B" before the caret.
			gt.OnChar(8, 1, 0, null, null);
			Assert.Equal("A", Text(gt));
			gt.Undo();
			Assert.Equal("AB", Text(gt));
			// The caret moves away before the backspace is redone; undoing it again still
			// brings back the "B".
			Drag(gt, 0, 0);
			gt.Redo();
			Assert.Equal("A", Text(gt));
			gt.Undo();
			Assert.Equal("AB", Text(gt));
		}

		[Fact]
		public void DeleteKeyRemovesTheCharacterAfterTheCaret()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABC");
			// Home then Right leaves the caret between "A" and "B", so Delete removes "B".
			gt.OnCmdKeyDown((uint)Keys.Home, 1, 0);
			gt.OnCmdKeyDown((uint)Keys.Right, 1, 0);
			gt.OnCmdKeyDown((uint)Keys.Delete, 1, 0);
			Assert.Equal("AC", Text(gt));
			Assert.Equal(Row(gt).charItems[0].X + Row(gt).GetCharWidth(0), Row(gt).charItems[1].X);
			// With the caret after the last character, Delete has nothing to remove.
			gt.OnCmdKeyDown((uint)Keys.End, 1, 0);
			gt.OnCmdKeyDown((uint)Keys.Delete, 1, 0);
			Assert.Equal("AC", Text(gt));
			gt.Undo();
			Assert.Equal("ABC", Text(gt));
			// The undo leaves the caret where the deletion happened, so "x" lands after "A".
			Type(gt, "x");
			Assert.Equal("AxBC", Text(gt));
		}

		[Fact]
		public void SelectionIsCutAndPastedBack()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABCDE");
			// Recorded so the test can check that "E" returns to the same X after the paste.
			int xE = Row(gt).charItems[4].X;
			// Dragged right to left, so the selection over "BCD" runs backwards.
			Drag(gt, 4, 1);
			// 0x18 is the Ctrl+X character code, which cuts the selection.
			gt.OnChar(0x18, 1, 0, null, null);
			Assert.Equal("AE", Text(gt));
			Assert.Equal(Row(gt).charItems[0].X + Row(gt).GetCharWidth(0), Row(gt).charItems[1].X);

			// The host hands the characters over with their fonts, as the clipboard would.
			ArrayList alChars = new ArrayList { new CharItem('B', 0), new CharItem('C', 0), new CharItem('D', 0) };
			ArrayList alFonts = new ArrayList { new TFont("Arial", 10), new TFont("Arial", 10), new TFont("Arial", 10) };
			// 0x16 is the Ctrl+V code. This overload inserts the given characters and fonts at the
			// caret.
			gt.OnChar(0x16, alChars, alFonts);
			Assert.Equal("ABCDE", Text(gt));
			Assert.Equal(xE, Row(gt).charItems[4].X);

			// Cut and paste are separate undo steps: the first Undo removes the paste, the second
			// restores the cut.
			gt.Undo();
			Assert.Equal("AE", Text(gt));
			gt.Undo();
			Assert.Equal("ABCDE", Text(gt));
		}

		[Fact]
		public void PasteRefusedOverASelectionCanBeUndone()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABCDE");
			// Under English, going past the width limit throws instead of passing silently. One
			// spare pixel leaves no room for eight more characters.
			gt.Language = LanguageDef.English;
			gt.PageValidSize = new SizeF(gt.Width + 1, 60);
			Drag(gt, 1, 3);
			ArrayList alChars = new ArrayList();
			ArrayList alFonts = new ArrayList();
			foreach (char c in "XXXXXXXX")
			{
				alChars.Add(new CharItem(c, 0));
				alFonts.Add(new TFont("Arial", 10));
			}
			// The selected "BC" is removed before the paste is refused, and the text keeps that
			// removal.
			Assert.Throws<Exception>(() => gt.OnChar(0x16, alChars, alFonts));
			Assert.Equal("ADE", Text(gt));
			// A single Undo brings the removed characters back.
			Assert.Empty(FrmMainDriver.Run(() => gt.Undo()));
			Assert.Equal("ABCDE", Text(gt));
		}

		[Fact]
		public void TypingOverASelectionAcrossTheTwoLinesJoinsThem()
		{
			GText gt = Make(300, 2);
			Type(gt, "AB");
			gt.EndEdit();
			gt.BeginEdit(1, 0);
			Type(gt, "CD");

			// From after "A" in the first line to after "C" in the second.
			gt._urSelectedRange.StartIndex = new CharIndex(0, 0, 0);
			gt._urSelectedRange.EndIndex = new CharIndex(1, 0, 0);
			Type(gt, "x");
			Assert.Equal("AxD", Text(gt));
			// Replacing the line break merges both lines into one.
			Assert.Equal(1, gt.RowCount);
			gt.Undo();
			Assert.Equal("AB", Text(gt));
			Assert.Equal("CD", Text(gt, 1));

			// From the end of the first line: only the line break and "C" are replaced.
			gt._urSelectedRange.StartIndex = new CharIndex(0, 0, 1);
			gt._urSelectedRange.EndIndex = new CharIndex(1, 0, 0);
			Type(gt, "x");
			Assert.Equal("ABxD", Text(gt));
			gt.Undo();
			// To the start of the second line: "B" and the line break, and undo puts back no more.
			gt._urSelectedRange.StartIndex = new CharIndex(0, 0, 0);
			// -1 puts the end before "C", so only "B" and the break are replaced.
			gt._urSelectedRange.EndIndex = new CharIndex(1, 0, -1);
			Type(gt, "x");
			Assert.Equal("AxCD", Text(gt));
			gt.Undo();
			Assert.Equal("AB", Text(gt));
			Assert.Equal("CD", Text(gt, 1));
		}

		[Fact]
		public void FontSizeChangeRelaysTheRow()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABC");
			// The gap between the first two characters is the width of "A" at size 10, the
			// baseline for the size change.
			int nStep = Row(gt).charItems[1].X - Row(gt).charItems[0].X;
			int nHeight = gt.Height;

			// Index 3 is past the end, so the whole row is selected.
			Drag(gt, 0, 3);
			gt.FontSize = 20;
			Assert.True(gt.Height > nHeight);
			Assert.True(Row(gt).charItems[1].X - Row(gt).charItems[0].X > nStep);
			// The row's width is recomputed, so its right edge meets the end of the last
			// character.
			Assert.Equal(Row(gt).charItems[2].X + Row(gt).GetCharWidth(2), Row(gt).X + Row(gt).Width);

			// Undo restores the spacing and the height together.
			gt.Undo();
			Assert.Equal(nStep, Row(gt).charItems[1].X - Row(gt).charItems[0].X);
			Assert.Equal(nHeight, gt.Height);
		}

		[Fact]
		public void FontFamilyOfAPartialSelectionLeavesTheOtherCharacters()
		{
			GText gt = Make(300, 1);
			Type(gt, "WBW");
			int nStep = Row(gt).charItems[1].X - Row(gt).charItems[0].X;

			// Only "B" is selected; the first "W" keeps its font, so the gap after it cannot
			// change.
			Drag(gt, 1, 2);
			gt.FamilyName = "DejaVu Sans Mono";
			Assert.Equal(nStep, Row(gt).charItems[1].X - Row(gt).charItems[0].X);
			Assert.Equal(Row(gt).charItems[2].X + Row(gt).GetCharWidth(2), Row(gt).X + Row(gt).Width);
		}

		[Fact]
		public void ReversedRangeEqualsItsCopyAndItsOrderedForm()
		{
			// The start follows the end. Equals must still hold against its copy and against the
			// ordered form, in both directions.
			UpdateRange ur = new UpdateRange(new CharIndex(0, 0, 2), new CharIndex(0, 0, 0));
			Assert.True(ur.Equals(ur.Copy()));
			Assert.True(ur.Equals(ur.Sorted()));
			Assert.True(ur.Sorted().Equals(ur));
		}

		[Fact]
		public void VerticalDirectionTurnsTheRow()
		{
			// The direction dialog loads its pictures from its resources.
			using (frmTextDirection dlg = new frmTextDirection())
			{
				dlg.VerticalText = true;
				dlg.VerticalType = VerticalTextType.Escapement2700_Orientation2700;
			}
			GText gt = Make(300, 1);
			Type(gt, "ABC");
			int nWidth = gt.Width;
			int nHeight = gt.Height;
			// Turning the row swaps the text's width and height.
			gt.SetDirection(true, VerticalTextType.Escapement2700_Orientation2700);
			Assert.True(gt.VerticalText);
			Assert.Equal(nWidth, gt.Height);
			Assert.Equal(nHeight, gt.Width);
			// In the vertical layout, characters still advance edge to edge along X.
			Assert.Equal(Row(gt).charItems[0].X + Row(gt).GetCharWidth(0), Row(gt).charItems[1].X);
			gt.SetDirection(false, VerticalTextType.Escapement2700_Orientation2700);
			Assert.Equal(nWidth, gt.Width);
		}

		[Fact]
		public void RealignedVerticalRowAdvancesByCharacterHeight()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABC");
			gt.SetDirection(true, VerticalTextType.Escapement900_0rientation2700);
			int nStep = Row(gt).charItems[1].X - Row(gt).charItems[0].X;
			// Realigning from scratch must reproduce the spacing that SetDirection produced. Even
			// steps put character 2 at twice the step.
			gt.paragraphitem[0].RealignAllText();
			Assert.True(nStep > 0);
			Assert.Equal(nStep, Row(gt).charItems[1].X - Row(gt).charItems[0].X);
			Assert.Equal(2 * nStep, Row(gt).charItems[2].X - Row(gt).charItems[0].X);
		}

		[Fact]
		public void SerialNumberCountsUpWithCarry()
		{
			GText gt = Make(300, 1);
			Type(gt, "N19");
			// Index 3 is past the end, so "19" is selected and "N" stays plain text.
			Drag(gt, 1, 3);
			gt.SetSN();
			Assert.True(gt.HasSN);
			Assert.False(Row(gt).charItems[0].hassn);
			Assert.True(Row(gt).charItems[1].hassn && Row(gt).charItems[2].hassn);
			// 19 steps to 20 by carrying into the tens digit.
			gt.IncreaseSN();
			Assert.Equal("N20", Text(gt));
			gt.IncreaseSN();
			Assert.Equal("N21", Text(gt));

			// Carries through the hundreds place and on into the thousands.
			gt = Make(300, 1);
			Type(gt, "N1999");
			Drag(gt, 1, 5);
			gt.SetSN();
			gt.IncreaseSN();
			Assert.Equal("N2000", Text(gt));

			// A letter stepped by three past 'Z' wraps round to 'B'.
			gt = Make(300, 1);
			Type(gt, "NY");
			Drag(gt, 1, 2);
			gt.SetSN();
			// curcount is static, so it is reset in finally. Y plus 3 passes Z, A and B: Y→Z→A→B.
			GText.curcount = 3;
			try { gt.IncreaseSN(); }
			finally { GText.curcount = 0; }
			Assert.Equal("NB", Text(gt));
		}

		[Fact]
		public void SerialNumberOverALetterOutsideAToZIsLeftAndEnds()
		{
			GText gt = Make(300, 1);
			Type(gt, "N\u00e9");
			Drag(gt, 1, 2);
			gt.SetSN();
			// The task and its five-second wait fail the test if IncreaseSN never returns on a
			// character outside A–Z.
			Assert.True(System.Threading.Tasks.Task.Run(() => gt.IncreaseSN()).Wait(5000));
			Assert.Equal("N\u00e9", Text(gt));
		}

		[Fact]
		public void DoubleLineTurnsSingleWithTheCaretOrASerialInTheSecondLine()
		{
			GText gt = Make(300, 2);
			gt.EndEdit();
			gt.BeginEdit(1, 0);
			gt.ChangeToSingleLine(new TFont("Arial", 10));
			Type(gt, "A");
			Assert.Equal("A", Text(gt));

			gt = Make(300, 2);
			Type(gt, "AB");
			gt.EndEdit();
			gt.BeginEdit(1, 0);
			Type(gt, "12");
			// From before "1" to after "2", so the serial covers "12".
			gt._urSelectedRange.StartIndex = new CharIndex(1, 0, -1);
			gt._urSelectedRange.EndIndex = new CharIndex(1, 0, 1);
			gt.SetSN();
			Assert.True(gt.HasSN);
			gt.ChangeToSingleLine(new TFont("Arial", 10));
			Assert.Equal(1, gt.RowCount);
			// The serial lived in the dropped second line, so HasSN turns false.
			Assert.False(gt.HasSN);
		}

		[Fact]
		public void PastedLineBreaksOpenRowsAndParagraphsOnce()
		{
			GText gt = Make(300, 1);
			Type(gt, "AB");
			gt.OnCmdKeyDown((uint)Keys.Home, 1, 0);
			gt.OnCmdKeyDown((uint)Keys.Right, 1, 0);
			// '\r' breaks rows inside the paragraph, so "x\r\ry" is inserted whole after "A".
			gt.PasteString("x\r\ry", false);
			Assert.Equal("Ax\r\ryB", Text(gt));

			gt = Make(300, 1);
			// '\n' starts a new paragraph while '\r' does not, so "b\rc" goes to paragraph 1.
			gt.PasteString("a\nb\rc", false);
			Assert.Equal("a", Text(gt));
			Assert.Equal("b\rc", Text(gt, 1));
		}

		[Fact]
		public void TextWiderThanThePageIsTruncated()
		{
			GText gt = Make(300, 1);
			Type(gt, "ABCDEFGH");
			int nWidth = gt.Width;
			gt.PageValidSize = new SizeF(nWidth / 2, 60);
			gt.AutoTruncation();
			// Only whole characters are cut, leaving between 1 and 7 of the 8.
			Assert.InRange(gt.Length, 1, 7);
			Assert.True(gt.Width <= nWidth / 2);
			// xUnit's StartsWith takes the expected prefix first, so this checks that what remains
			// is a prefix of "ABCDEFGH".
			Assert.StartsWith(Text(gt), "ABCDEFGH");
			// The rows lost characters, so the undo steps no longer apply and are dropped.
			gt.Undo();
			Assert.StartsWith(Text(gt), "ABCDEFGH");
		}

		[Fact]
		public void CharacterPastThePageWidthIsRefused()
		{
			GText gt = Make(300, 1);
			Type(gt, "AB");
			gt.Language = LanguageDef.English;
			gt.PageValidSize = new SizeF(gt.Width + 1, 60);
			// AddChar refuses a character directly, not through OnChar, and the text keeps "AB".
			Exception ex = Assert.Throws<Exception>(() => gt.AddChar('C'));
			Assert.Equal("Segment length exceeds limit!", ex.Message);
			Assert.Equal("AB", Text(gt));
		}
	}
}
