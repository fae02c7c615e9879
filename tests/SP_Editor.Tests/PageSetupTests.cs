/*
 * Checks PageSetupInfo's sub-page geometry and the depth of its Clone on a 50 x 12 mm page, where
 * the sizes show 4 points per millimetre.
 */
using System.Drawing;
using PageSetup;
using Xunit;

namespace SP_Editor.Tests
{
	public class PageSetupTests
	{
		// 50 x 12 mm, 1.4 mm left/right, 1.93 mm top/bottom, as GPageItem makes its default page.
		static PageSetupInfo Make(int nSubPages, bool bDirection)
		{
			return new PageSetupInfo(new PageSizeDatas("A", 50, 12), new PageMarginDatas(1.4f, 1.4f, 1.93f, 1.93f), nSubPages, bDirection);
		}

		[Fact]
		public void SubPagesStepAlongTheDirection()
		{
			PageSetupInfo psi = Make(3, false);
			PointF p0 = psi.GetSubPageLocation(0);
			Assert.Equal(3, psi.SubPageCount);
			// With direction false the 12 mm width becomes 12 * 4 = 48 points across, and the 50
			// mm length becomes 200 points along each sub-page.
			Assert.Equal(new SizeF(48, 200), psi.GetSubPageSizeInPoint());
			// Sub-pages are spaced one sub-page width apart, so index 2 sits 2 * 48 = 96 points
			// from index 0. Index 3, one past the count of 3, gives the same location as index 0.
			Assert.Equal(p0.X + 96, psi.GetSubPageLocation(2).X, 3);
			Assert.Equal(p0, psi.GetSubPageLocation(3));
			SizeF valid = psi.GetSubPageValidSize();
			Assert.Equal(48 - 2 * 1.4f * 4, valid.Width, 2);

			psi.PageDirection = true;
			Assert.Equal(new SizeF(200, 48), psi.GetSubPageSizeInPoint());
			Assert.Equal(p0.Y + 48, psi.GetSubPageLocation(1).Y, 3);

			psi.UniteSubPages = true;
			psi.UnitedWidth = 2;
			// United sub-pages step less by both margins plus UnitedWidth, rounded half up: (1.93
			// + 1.93 + 2) * 4 = 23.44, plus 0.5 and truncated gives 23, so the step is 48 - 23 =
			// 25.
			Assert.Equal(p0.Y + 48 - (int)((1.93f + 1.93f + 2) * 4 + 0.5), psi.GetSubPageLocation(1).Y, 3);
		}

		[Fact]
		public void CloneIsIndependent()
		{
			PageSetupInfo psi = Make(2, true);
			psi.MaterialType = MaterialTypes.Tube;
			PageSetupInfo copy = psi.Clone();
			// Changing the copy's size and margin must leave the source at 50 and 1.4, so Clone
			// copies these members rather than sharing them.
			copy.PageSize.Length = 99;
			copy.PageMargin.fLeft = 5;
			Assert.Equal(50, psi.PageSize.Length);
			Assert.Equal(1.4f, psi.PageMargin.fLeft);
			Assert.Equal(MaterialTypes.Tube, copy.MaterialType);
			Assert.True(copy.PageDirection);
		}
	}
}
