using System.Collections;

namespace BarCodeSet
{
	/// <summary>
	/// Matrix 2 of 5: digits only; each digit is three bars and two spaces, two of the five wide.
	/// With CalcCheckSum a modulo 10 check digit is appended.
	/// </summary>
	public class Matrix2of5Generator : BarCodeGeneratorBase
	{
		private static Hashtable _htCharPattern = new Hashtable();

		static Matrix2of5Generator()
		{
			// Bar, space, bar, space, bar and the narrow gap; '(' and ')' are start and stop.
			_htCharPattern['0'] = "nnwwnn";
			_htCharPattern['1'] = "wnnnwn";
			_htCharPattern['2'] = "nwnnwn";
			_htCharPattern['3'] = "wwnnnn";
			_htCharPattern['4'] = "nnwnwn";
			_htCharPattern['5'] = "wnwnnn";
			_htCharPattern['6'] = "nwwnnn";
			_htCharPattern['7'] = "nnnwwn";
			_htCharPattern['8'] = "wnnwnn";
			_htCharPattern['9'] = "nwnwnn";
			_htCharPattern['('] = "wnnnnn";
			_htCharPattern[')'] = "wnnnnn";
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Matrix2of5;
			}
		}

		protected override char[] PrepareCodeData(string text)
		{
			if (CalcCheckSum)
				text += CalcModulo10(text);
			return ("(" + text + ")").ToCharArray();
		}

		protected override Hashtable GetPatternTable()
		{
			return _htCharPattern;
		}
	}
}
