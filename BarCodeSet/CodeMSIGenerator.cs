using ZXing.OneD;

namespace BarCodeSet
{
	/// <summary>
	/// MSI (Plessey modified), encoded by ZXing. With CalcCheckSum a modulo 10 check digit is
	/// appended.
	/// </summary>
	public class CodeMSIGenerator : BarCodeGeneratorBase
	{
		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.MSI;
			}
		}

		/// <summary>
		/// The MSI modulo 10 (Luhn) digit: from the right, every other digit starting with the last
		/// is doubled, and the digits of all products and of the other digits are summed.
		/// </summary>
		private static char CalcCheckDigit(string text)
		{
			int sum = 0;
			for (int i = text.Length - 1, factor = 2; i >= 0; i--, factor = 3 - factor)
			{
				int n = (text[i] - '0') * factor;
				sum += n / 10 + n % 10;
			}
			return (char)('0' + (10 - sum % 10) % 10);
		}

		protected override char[] PrepareCodeData(string text)
		{
			if (CalcCheckSum)
				text += CalcCheckDigit(text);
			return text.ToCharArray();
		}

		public override string MakeDisplayText(string text)
		{
			return new string(PrepareCodeData(text));
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new MSIWriter();
		}
	}
}
