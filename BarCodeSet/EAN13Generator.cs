using System.Drawing;
using ZXing.OneD;

namespace BarCodeSet
{
	#region EAN13 Generator

	/// <summary>
	/// EAN-13, encoded by ZXing. The check digit is always computed; the first digit is printed
	/// left of the bars.
	/// </summary>
	public class EAN13Generator : BarCodeGeneratorBase
	{
		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.EAN13;
			}
		}

		public override bool IsValidText(string text)
		{
			return base.IsValidText(text) && text.Length <= 13;
		}

		protected internal virtual string FormatText(string text)
		{
			return FormatText(text, 13);
		}

		/// <summary>
		/// The code of length digits: the first length-1 digits of text (a check digit typed with
		/// them is dropped), zero-padded on the left, and the check digit.
		/// </summary>
		protected internal string FormatText(string text, int length)
		{
			if (text.Length > length - 1)
				text = text.Substring(0, length - 1);
			text = text.PadLeft(length - 1, '0');
			return text + CalcModulo10(text);
		}

		/// <summary>
		/// Shorter codes (UPC-A) are EAN-13 codes with leading zeros.
		/// </summary>
		protected override char[] PrepareCodeData(string text)
		{
			return FormatText(text).PadLeft(13, '0').ToCharArray();
		}

		public override string MakeDisplayText(string text)
		{
			return new string(PrepareCodeData(text));
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new EAN13Writer();
		}

		protected override float GetLeftSpacing()
		{
			return 10.0f;
		}

		public override void DrawBarCodeText(Graphics g, string str, Font font, RectangleF rectText,
			StringFormat format, TextAlignment alignment, float module)
		{
			rectText.Width = (rectText.Width - GetSpacingWidth()) * module;
			RectangleF rectLeading = rectText;
			rectLeading.Width = GetLeftSpacing();
			StringFormat formatCentered = StringFormat.GenericTypographic;
			formatCentered.Alignment = StringAlignment.Center;
			g.DrawString(str.Substring(0, 1), font, Brushes.Black, rectLeading, formatCentered);
			rectText.X += GetLeftSpacing();
			DrawHalves(g, str.Substring(1, 6), str.Substring(7, 6), font, rectText, format, alignment, module);
		}

		/// <summary>
		/// Writes the two halves of an EAN code under its data bars: rectBars holds the bars, a
		/// 3-module guard at each end and a 5-module guard in the middle.
		/// </summary>
		protected static void DrawHalves(Graphics g, string left, string right, Font font, RectangleF rectBars,
			StringFormat format, TextAlignment alignment, float module)
		{
			RectangleF rectLeft = rectBars;
			rectLeft.X += 3 * module;
			rectLeft.Width = (rectBars.Width - 11 * module) / 2;
			RectangleF rectRight = rectLeft;
			rectRight.X += rectLeft.Width + 5 * module;
			DrawText(g, left, font, rectLeft, format, alignment);
			DrawText(g, right, font, rectRight, format, alignment);
		}
	}

	#endregion

	#region EAN8 Generator

	public class EAN8Generator : EAN13Generator
	{
		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.EAN8;
			}
		}

		public override bool IsValidText(string text)
		{
			return base.IsValidText(text) && text.Length <= 8;
		}

		protected internal override string FormatText(string text)
		{
			return FormatText(text, 8);
		}

		protected override char[] PrepareCodeData(string text)
		{
			return FormatText(text).ToCharArray();
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new EAN8Writer();
		}

		protected override float GetLeftSpacing()
		{
			return 0f;
		}

		public override void DrawBarCodeText(Graphics g, string str, Font font, RectangleF rectText,
			StringFormat format, TextAlignment alignment, float module)
		{
			rectText.Width *= module;
			DrawHalves(g, str.Substring(0, 4), str.Substring(4, 4), font, rectText, format, alignment, module);
		}
	}

	#endregion
}
