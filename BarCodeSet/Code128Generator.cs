using System.Collections;
using System.Text;
using ZXing.OneD;

namespace BarCodeSet
{
	/// <summary>
	/// Code 128, encoded by ZXing (which picks the code sets and adds the check character).
	/// Control codes are typed as the escapes frmControlCode inserts: a backslash and 0-9 or A-V
	/// for ASCII 0 to 31, W for DEL, a to d for FNC1 to FNC4.
	/// </summary>
	public class Code128Generator : BarCodeGeneratorBase
	{
		/// <summary>
		/// Code set A by symbol value: 0-63 are space to '_', 64-95 the control codes 0 to 31, and
		/// 96 FNC3, 97 FNC2, 101 FNC4, 102 FNC1 stand as the characters ZXing reads as those
		/// functions. 98-100 (shift, code C, code B) are switches ZXing makes itself.
		/// </summary>
		protected static char[] charSetA;

		private const string EscapeChars = "0123456789ABCDEFGHIJKLMNOPQRSTUV";

		static Code128Generator()
		{
			charSetA = new char[103];
			for (int i = 0; i < 64; i++)
				charSetA[i] = (char)(' ' + i);
			for (int i = 64; i < 96; i++)
				charSetA[i] = (char)(i - 64);
			charSetA[96] = '\u00f3';
			charSetA[97] = '\u00f2';
			charSetA[98] = charSetA[99] = charSetA[100] = '\uffff';
			charSetA[101] = '\u00f4';
			charSetA[102] = '\u00f1';
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.Code128;
			}
		}

		/// <summary>
		/// The value of a digit character.
		/// </summary>
		protected static int Char2Int(char c)
		{
			return c - '0';
		}

		/// <summary>
		/// Adds the symbol values (indexes into charSetA) that go before the data; plain Code 128
		/// has none.
		/// </summary>
		protected virtual void InsertControlCharsIndexes(ArrayList text)
		{
		}

		protected override char[] PrepareCodeData(string text)
		{
			ArrayList indexes = new ArrayList();
			InsertControlCharsIndexes(indexes);
			StringBuilder data = new StringBuilder();
			foreach (object index in indexes)
			{
				data.Append(charSetA[System.Convert.ToInt32(index)]);
			}
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					char code = text[i + 1];
					int n = EscapeChars.IndexOf(code);
					if (n >= 0)
						c = (char)n;
					else if (code == 'W')
						c = (char)127;
					else if (code >= 'a' && code <= 'd')
						c = "\u00f1\u00f2\u00f3\u00f4"[code - 'a'];
					if (c != '\\')
						i++;
				}
				data.Append(c);
			}
			return data.ToString().ToCharArray();
		}

		public override bool IsValidText(string text)
		{
			if (StringHelper.IsNullOrEmpty(text))
				return false;
			foreach (char c in PrepareCodeData(text))
			{
				if (c > 127 && (c < '\u00f1' || c > '\u00f4'))
					return false;
			}
			return true;
		}

		protected override OneDimensionalCodeWriter GetWriter()
		{
			return new Code128Writer();
		}
	}
}
