using System.Drawing;
using ZXing.OneD;

namespace BarCodeSet
{
	/// <summary>
	/// UPC-E with number system 0, encoded by ZXing. The code is the number system, six digits and
	/// the check digit of the UPC-A code they stand for; the number system is printed left of the
	/// bars and the check digit right of them.
	/// </summary>
	public class UPCE0Generator : BarCodeGeneratorBase
	{
		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.UPCE0;
			}
		}

		protected virtual char NumberSystem
		{
			get
			{
				return '0';
			}
		}

		public override bool IsValidText(string text)
		{
			return base.IsValidText(text) && text.Length <= 8;
		}

		/// <summary>
		/// Seven or eight digits are taken as number system, six digits and check digit, and only
		/// the six are kept; fewer are zero-padded on the left to six.
		/// </summary>
		protected override char[] PrepareCodeData(string text)
		{
			text = text.Length >= 7 ? text.Substring(1, 6) : text.PadLeft(6, '0');
			text = NumberSystem + text;
			return (text + CalcModulo10(UPCEReader.convertUPCEtoUPCA(text))).ToCharArray();
		}

		public override string MakeDisplayText(string text)
		{
			return new string(PrepareCodeData(text));
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new UPCEWriter();
		}

		protected override float GetLeftSpacing()
		{
			return 10.0f;
		}

		protected override float GetRightSpacing()
		{
			return 10.0f;
		}

		/// <summary>
		/// The six digits go between the 3-module start guard and the 6-module end guard.
		/// </summary>
		public override void DrawBarCodeText(Graphics g, string str, Font font, RectangleF rectText,
			StringFormat format, TextAlignment alignment, float module)
		{
			rectText.Width = (rectText.Width - GetSpacingWidth()) * module;
			StringFormat formatCentered = StringFormat.GenericTypographic;
			formatCentered.Alignment = StringAlignment.Center;
			RectangleF rectSide = rectText;
			rectSide.Width = GetLeftSpacing();
			g.DrawString(str.Substring(0, 1), font, Brushes.Black, rectSide, formatCentered);
			rectSide.X += GetLeftSpacing() + rectText.Width;
			rectSide.Width = GetRightSpacing();
			g.DrawString(str.Substring(7, 1), font, Brushes.Black, rectSide, formatCentered);
			rectText.X += GetLeftSpacing() + 3 * module;
			rectText.Width -= 9 * module;
			DrawText(g, str.Substring(1, 6), font, rectText, format, alignment);
		}
	}

	/// <summary>
	/// UPC-E with number system 1.
	/// </summary>
	public class UPCE1Generator : UPCE0Generator
	{
		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.UPCE1;
			}
		}

		protected override char NumberSystem
		{
			get
			{
				return '1';
			}
		}
	}
}
