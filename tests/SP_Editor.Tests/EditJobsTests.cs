/*
 * Drives frmMain's Edit menu, toolbar and text-popup handlers by reflection through FrmMainDriver,
 * then checks the pages, text and clip art they leave behind. Each test builds its own window with
 * NewMain and disposes of it in a finally block, even when an assertion fails. Places are compared
 * as offsets from each segment's usable rectangle, not as absolute coordinates, because every
 * segment sits at a different place in the view. Run hands each dialog a handler opens to a step,
 * and an empty result from Run means no message box appeared.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using MyGraphics;
using Xunit;
using static SP_Editor.Tests.FrmMainDriver;

namespace SP_Editor.Tests
{
	/// <summary>
	/// The Edit menu and toolbar, the text popup's clipboard items and its segment items, through
	/// frmMain's handlers; the clipboard is the display's own.
	/// </summary>
	[Collection("frmMain")]
	public class EditJobsTests
	{
		/// <summary>The first clip art of the dialog's list, on the current segment.</summary>
		static GBarbolas InsertClipArt(frmMain main)
		{
			// Run hands the clip art dialog to the single step, which presses OK; Assert.Empty
			// fails if a message box followed.
			Assert.Empty(Run(main, "mniInsPicBarbolas_Click", f => Ctl<Button>(f, "btnOK").PerformClick()));
			// The new clip art is the last GBarbolas in the form's item list, so clip art inserted
			// earlier is not picked.
			return ((IEnumerable)Get(main, "_gItems")).OfType<GBarbolas>().Last();
		}

		static float[] ClipArtOffsets(frmMain main, int nPage)
		{
			GPageItem page = Page(main, nPage);
			// Each value is the clip art's top minus the segment's usable top, so equal arrays on
			// two segments mean the same place within each; a segment with no clip art gives an
			// empty array.
			return page.GraphicsItems.OfType<GBarbolas>().Select(gb => gb.Location.Y - page.PageValidRect.Y).ToArray();
		}

		[Fact]
		public void TextIsCopiedCutAndPastedThroughTheClipboard()
		{
			frmMain main = NewMain();
			try
			{
				GText gt = NewText(main, "AB");
				// An empty clipboard pastes nothing, with no error, and leaves the commands free.
				Clipboard.Clear();
				Assert.Empty(Run(main, "mniEditPaste_Click"));
				// The empty paste left no undo step, so this undo takes back the typed B, and
				// typing B again restores "AB".
				Click(main, "mniEditUndo_Click");
				Assert.Equal("A", PageText(main, 0));
				Type(main, "B");

				// Select subtracts one from both ends, so 0 to 1 covers only the A.
				Select(gt, 0, 1);
				Click(main, "mniEditCopy_Click");
				// With the selection cleared, the paste goes in at the caret after the B, giving
				// "ABA".
				gt._urSelectedRange.Clear();
				Click(main, "popTextPaste_Click");
				Assert.Equal("ABA", PageText(main, 0));
				// Characters 1 to 2 are the B; cutting it leaves "AA", and the menu paste puts it
				// back.
				Select(gt, 1, 2);
				Click(main, "popTextCut_Click");
				Assert.Equal("AA", PageText(main, 0));
				Click(main, "mniEditPaste_Click");
				Assert.Equal("ABA", PageText(main, 0));
				// One paste, one undo step.
				Click(main, "mniEditUndo_Click");
				Assert.Equal("AA", PageText(main, 0));

				// The text as an object is pasted onto the current segment.
				Click(main, "mniEditSelectAll_Click");
				Click(main, "mniEditCopy_Click");
				Call(main, "SetCurrentPage", 2);
				Click(main, "mniEditPaste_Click");
				GText pasted = Page(main, 2).GraphicsItems.OfType<GText>().Single();
				Assert.Equal("AA", pasted.paragraphitem[0].ToString());
				Assert.True(Page(main, 2).PageValidRect.Contains(pasted.GetBound()));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void UndoAndRedoFromTheMenuAndTheToolbar()
		{
			frmMain main = NewMain();
			try
			{
				NewText(main, "AB");
				// The toolbar button and the menu item work on one history: each undo takes back
				// one typed character, and redo restores them in order.
				Ctl<ToolStripButton>(main, "tsbComUndo").PerformClick();
				Assert.Equal("A", PageText(main, 0));
				Click(main, "mniEditUndo_Click");
				Assert.Equal("", PageText(main, 0));
				Click(main, "mniEditRedo_Click");
				Assert.Equal("A", PageText(main, 0));
				Ctl<ToolStripButton>(main, "tsbComRedo").PerformClick();
				Assert.Equal("AB", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ObjectsAreCopiedAndCutOntoOtherSegmentsAtTheirPlace()
		{
			frmMain main = NewMain();
			try
			{
				InsertClipArt(main);
				float[] offset = ClipArtOffsets(main, 0);
				// The empty text box goes; the clip art alone is selected.
				Click(main, "mniEditSelectAll_Click");
				Assert.Single((ArrayList)Get(main, "_selectedItems"));
				Click(main, "mniEditCopy_Click");
				Call(main, "SetCurrentPage", 2);
				Click(main, "mniEditPaste_Click");
				// Pasted on segment 2, the copy keeps the offset it had on segment 0.
				Assert.Equal(offset, ClipArtOffsets(main, 2));

				Call(main, "SetCurrentPage", 0);
				Click(main, "mniEditSelectAll_Click");
				Click(main, "mniEditCut_Click");
				Assert.Empty(Page(main, 0).GraphicsItems);
				Call(main, "SetCurrentPage", 1);
				Click(main, "mniEditPaste_Click");
				Assert.Equal(offset, ClipArtOffsets(main, 1));

				Click(main, "mniEditSelectAll_Click");
				Click(main, "mniEditDelete_Click");
				Assert.Empty(Page(main, 1).GraphicsItems);
				// Delete also empties the selection list, not only the segment.
				Assert.Empty((ArrayList)Get(main, "_selectedItems"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ObjectsAreCopiedToTheFollowingAndToAllOtherSegments()
		{
			frmMain main = NewMain();
			try
			{
				Call(main, "SetCurrentPage", 7);
				Type(main, "A");
				InsertClipArt(main);
				float[] offset = ClipArtOffsets(main, 7);
				// Text offsets are measured like clip art offsets, from each GText's Position.
				Func<int, float[]> textOffsets = i => Page(main, i).GraphicsItems.OfType<GText>().Select(gt => gt.Position.Y - Page(main, i).PageValidRect.Y).ToArray();
				float[] text = textOffsets(7);
				Click(main, "mniEditSelectAll_Click");
				// Of the ten segments, 0 to 9, copying to the following ones fills 8 and 9 and
				// leaves 6 untouched.
				Click(main, "mniEditCopyToBack_Click");
				Assert.Empty(ClipArtOffsets(main, 6));
				Assert.Equal(offset, ClipArtOffsets(main, 8));
				Assert.Equal(offset, ClipArtOffsets(main, 9));
				Assert.Equal(text, textOffsets(9));

				// Copying to every other segment skips 7 itself, so 7 keeps one copy while 9,
				// already filled, now holds two of each at the same offsets.
				Click(main, "mniEditCopyToOther_Click");
				Assert.Equal(offset, ClipArtOffsets(main, 0));
				Assert.Equal(offset, ClipArtOffsets(main, 7));
				Assert.Equal(offset.Concat(offset), ClipArtOffsets(main, 9));
				Assert.Equal(text, textOffsets(0));
				Assert.Equal(text.Concat(text), textOffsets(9));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void ClipArtStaysInItsSegmentWhenTheMaterialChanges()
		{
			frmMain main = NewMain();
			try
			{
				Call(main, "SetCurrentPage", 2);
				GBarbolas art = InsertClipArt(main);
				float[] offset = ClipArtOffsets(main, 2);
				// Plate tape, 4 mm wide: the segments shrink and move up.
				Ctl<ComboBox>(main, "cmbFormat").SelectedIndex = 3;
				Assert.Equal(offset, ClipArtOffsets(main, 2));
				// The clip art must also still end inside the smaller segment.
				Assert.True(art.Location.Y + art.Size.Height <= Page(main, 2).PageValidRect.Bottom);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void SegmentsAreInsertedAndDeletedWithTheContentBelowMoving()
		{
			frmMain main = NewMain();
			try
			{
				// Segments 0 to 3 each get one letter, A to D.
				foreach (int i in new[] { 0, 1, 2, 3 })
				{
					Call(main, "SetCurrentPage", i);
					Type(main, "ABCD".Substring(i, 1));
				}
				Func<int, float> textOffset = i => Page(main, i).GraphicsItems.OfType<GText>().Single().Position.Y - Page(main, i).PageValidRect.Y;
				float offset = textOffset(3);

				Call(main, "SetCurrentPage", 1);
				// Deleting segment 1 takes the count from ten to nine, and the segments below move
				// up one place; D, now on segment 2, keeps its offset within its segment.
				Click(main, "popTextDelete_Current_Click");
				Assert.Equal(9, Pages(main).Count);
				Assert.Equal(new[] { "A", "C", "D" }, Enumerable.Range(0, 3).Select(i => PageText(main, i)));
				Assert.Equal(offset, textOffset(2));

				// Insert on segment 1 puts an empty segment there and pushes C and D down again.
				Click(main, "popTextInsert_Click");
				Assert.Equal(10, Pages(main).Count);
				Assert.Equal(new[] { "A", "", "C", "D" }, Enumerable.Range(0, 4).Select(i => PageText(main, i)));
				Assert.Equal(offset, textOffset(3));

				Call(main, "SetCurrentPage", 2);
				// Deleting from segment 2 downward leaves segments 0 and 1, and _nMaxPageCnt
				// follows the list.
				Click(main, "popTextDelete_Cbellow_Click");
				Assert.Equal(2, Pages(main).Count);
				Assert.Equal(2, (int)Get(main, "_nMaxPageCnt"));
				Assert.Equal("A", PageText(main, 0));

				// A segment goes in before the only one left, which moves one segment down.
				Call(main, "SetCurrentPage", 1);
				Click(main, "popTextDelete_Current_Click");
				Assert.Single(Pages(main));
				System.Drawing.PointF first = Page(main, 0).Offset;
				Click(main, "popTextInsert_Click");
				Assert.Equal(2, Pages(main).Count);
				Assert.Equal(new[] { "", "A" }, Enumerable.Range(0, 2).Select(i => PageText(main, i)));
				Assert.Equal(first, Page(main, 0).Offset);
				// The second segment starts one margin below the end of the first: its Y is the
				// first's Y plus the margin's Y plus the first's height.
				Assert.Equal(first.Y + ((System.Drawing.Point)Get(main, "_ptMargin")).Y + Page(main, 0).Size.Height, Page(main, 1).Offset.Y);
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void DeletingEverySegmentAtOnceLeavesThePageCountAsItWas()
		{
			frmMain main = NewMain();
			try
			{
				int count = Pages(main).Count;
				// Deleting every segment from 0 leaves the count unchanged, both in the list and
				// in _nMaxPageCnt.
				Call(main, "DeleteSegement1", 0, count);
				Assert.Equal(count, Pages(main).Count);
				Assert.Equal(count, (int)Get(main, "_nMaxPageCnt"));
			}
			finally
			{
				main.Dispose();
			}
		}

		[Fact]
		public void FollowingSegmentsTakeTheFramesAndFontOfTheCurrentOne()
		{
			frmMain main = NewMain();
			try
			{
				Call(main, "SetCurrentPage", 1);
				Type(main, "B");
				Call(main, "SetCurrentPage", 0);
				Type(main, "A");
				GText gt = (GText)Get(main, "_curGText");
				// The size is set on a selection of the current text box, which
				// VirtualSelectedText opens and VirtualReleaseSelectedText closes.
				gt.VirtualSelectedText();
				gt.FontSize = 10;
				gt.VirtualReleaseSelectedText();
				Assert.Empty(Run(main, "mniInsertPageFrame_Click", f => Ctl<Button>(f, "btnOK").PerformClick()));

				// Segment 1's text takes font size 10 from segment 0, checked on the first
				// character of its first row, and each following segment gets one frame at its
				// usable top left.
				Click(main, "popSetFollowingSection_Click");
				GText next = Page(main, 1).GraphicsItems.OfType<GText>().Single();
				Assert.Equal(10, next.GetFont(next.paragraphitem[0].GetRow(0).charItems[0].FontIndex).FontSize);
				foreach (int i in Enumerable.Range(1, 9))
					Assert.Equal(Page(main, i).PageValidRect.Location, Page(main, i).GraphicsItems.OfType<PageFrame>().Single().Position);

				// The select item ends the typing: the text box leaves the edit and stays.
				Click(main, "popTextSelect_Click");
				Assert.Null(Get(main, "_curGText"));
				Assert.Equal("A", PageText(main, 0));
			}
			finally
			{
				main.Dispose();
			}
		}
	}
}
