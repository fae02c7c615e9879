using System.Collections;

namespace BarCodeSet
{
	/// <summary>
	/// Industrial (standard) 2 of 5: digits only; each digit is five bars, two of them wide, with
	/// narrow spaces. With CalcCheckSum a modulo 10 check digit is appended.
	/// </summary>
	public class Industrial2of5Generator : BarCodeGeneratorBase
	{
		private static Hashtable _htCharPattern = new Hashtable();

		static Industrial2of5Generator()
		{
			// Bar and space by turns; '(' is the start and ')' the stop character.
			_htCharPattern['0'] = "nnnnwnwnnn";
			_htCharPattern['1'] = "wnnnnnnnwn";
			_htCharPattern['2'] = "nnwnnnnnwn";
			_htCharPattern['3'] = "wnwnnnnnnn";
			_htCharPattern['4'] = "nnnnwnnnwn";
			_htCharPattern['5'] = "wnnnwnnnnn";
			_htCharPattern['6'] = "nnwnwnnnnn";
			_htCharPattern['7'] = "nnnnnnwnwn";
			_htCharPattern['8'] = "wnnnnnwnnn";
			_htCharPattern['9'] = "nnwnnnwnnn";
			_htCharPattern['('] = "wnwnnn";
			_htCharPattern[')'] = "wnnnwn";
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Industrial2of5;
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
