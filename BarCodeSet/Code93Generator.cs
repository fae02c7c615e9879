using System.Text;
using ZXing.OneD;

namespace BarCodeSet
{
	/// <summary>
	/// Code 93, encoded by ZXing, which always adds the two check characters.
	/// </summary>
	public class Code93Generator : BarCodeGeneratorBase
	{
		private const string _strCharSet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. $/+%";

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Code93;
			}
		}

		protected override string GetValidCharSet()
		{
			return _strCharSet;
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new Code93Writer();
		}
	}

	/// <summary>
	/// Full ASCII Code 93: ZXing writes the characters outside the Code 93 set as shift pairs.
	/// </summary>
	public class Code93ExtendedGenerator : Code93Generator
	{
		private static string _strAscii;

		static Code93ExtendedGenerator()
		{
			StringBuilder ascii = new StringBuilder();
			for (int i = 0; i < 128; i++)
				ascii.Append((char)i);
			_strAscii = ascii.ToString();
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Code93Extended;
			}
		}

		protected override string GetValidCharSet()
		{
			return _strAscii;
		}
	}
}
