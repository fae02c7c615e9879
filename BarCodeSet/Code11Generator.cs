using System.Collections;

namespace BarCodeSet
{
	/// <summary>
	/// Code 11: digits and '-', between '*' start/stop characters. With CalcCheckSum the C check
	/// character is added, and the K check character too when the data has 10 or more characters.
	/// </summary>
	public class Code11Generator : BarCodeGeneratorBase
	{
		private const string _strCharSet = "0123456789-";

		private static Hashtable _htCharPattern = new Hashtable();

		static Code11Generator()
		{
			// Bar, space, bar, space, bar, and the narrow gap after the character.
			_htCharPattern['0'] = "nnnnwn";
			_htCharPattern['1'] = "wnnnwn";
			_htCharPattern['2'] = "nwnnwn";
			_htCharPattern['3'] = "wwnnnn";
			_htCharPattern['4'] = "nnwnwn";
			_htCharPattern['5'] = "wnwnnn";
			_htCharPattern['6'] = "nwwnnn";
			_htCharPattern['7'] = "nnnwwn";
			_htCharPattern['8'] = "wnnwnn";
			_htCharPattern['9'] = "wnnnnn";
			_htCharPattern['-'] = "nnwnnn";
			_htCharPattern['*'] = "nnwwnn";
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Code11;
			}
		}

		/// <summary>
		/// Sum of the character values ('-' is 10) weighted 1, 2, ... maxWeight from the right and
		/// again from 1, modulo 11.
		/// </summary>
		private static char CalcCheckChar(string text, int maxWeight)
		{
			int sum = 0;
			for (int i = text.Length - 1, weight = 1; i >= 0; i--, weight = weight % maxWeight + 1)
			{
				sum += _strCharSet.IndexOf(text[i]) * weight;
			}
			return _strCharSet[sum % 11];
		}

		protected override char[] PrepareCodeData(string text)
		{
			if (CalcCheckSum)
			{
				bool withK = text.Length >= 10;
				text += CalcCheckChar(text, 10);
				if (withK)
					text += CalcCheckChar(text, 9);
			}
			return ("*" + text + "*").ToCharArray();
		}

		protected override Hashtable GetPatternTable()
		{
			return _htCharPattern;
		}

		protected override string GetValidCharSet()
		{
			return _strCharSet;
		}
	}
}
