/*
 * Two barcode generators sit on shared base classes. UPCAGenerator reuses EAN-13 encoding and
 * changes only input formatting, the right margin and how the human-readable digits are laid out.
 * CodabarGenerator looks each character up in an eight-letter narrow/wide pattern table and wraps
 * the text in a start/stop pair picked by an enum. It also turns off checksums and keeps the
 * wide/narrow ratio between 2 and 3.
 */
using System.Drawing;
using System.Collections;
using System.Diagnostics;

namespace BarCodeSet
{
	#region UPCA Generator

	public class UPCAGenerator : EAN13Generator
	{
		static UPCAGenerator()
		{
		}

		protected override float GetRightSpacing()
		{
			return 10.0f;
		}

		protected internal override string FormatText(string text)
		{
			// Input of 11 or more characters keeps its first 11, the number system digit and the
			// data, and a typed check digit is recomputed; shorter input is passed on whole.
			if (text.Length >= 11)
				return FormatText(text.Substring (0, 11), 12);
			return FormatText(text, 12);
		}

		public override void DrawBarCodeText(Graphics g, string str, 
			Font font, RectangleF rectText, StringFormat format , TextAlignment alignment, float module)
		{
			// Character 0 is never drawn. Character 1 goes in the left margin, characters 2–6 and
			// 7–11 go under the two bar halves, and the last character goes in the right margin.
			string strLefttOfNO = new string (str[1], 1);
			string strLeftPart = str.Substring(2, 5);
			string strRightPart = str.Substring(7, 5);
			string strRightOfNO = new string (str[str.Length-1], 1);
			// Width starts out in modules. Taking off both margins and then multiplying by module
			// gives the width of the bar area in drawing units.
			rectText.Width -= GetLeftSpacing() + GetRightSpacing();
			rectText.Width *= module;
			RectangleF rectLefttOfNO = rectText;
			rectLefttOfNO.Width = GetLeftSpacing(); 
			RectangleF rectRightOfNo = rectLefttOfNO;
			// The right-margin box begins after the left margin plus the bar area.
			rectRightOfNo.X += GetLeftSpacing() + rectText.Width; 
			StringFormat formatNO = StringFormat.GenericTypographic;
			formatNO.Alignment = StringAlignment.Center;
			g.DrawString(strLefttOfNO, font, Brushes.Black, 
				rectLefttOfNO, formatNO);
			g.DrawString(strRightOfNO, font, Brushes.Black, 
				rectRightOfNo, formatNO);

			// The text area is moved in 3 modules and shrunk by 9 in total. The right half then
			// starts 3 modules after the left half ends.
			rectText.X += GetLeftSpacing() + 3*module;
			rectText.Width -= 9 * module;
			RectangleF rectLeft = rectText;
			rectLeft.Width /= 2;
			RectangleF rectRight = rectLeft;
			rectRight.X += rectLeft.Width + 3*module;
			if (alignment != TextAlignment.Justify)
			{
				g.DrawString(strLeftPart, font, Brushes.Black, 
					rectLeft, format);

				g.DrawString(strRightPart, font, Brushes.Black, 
					rectRight, format);
			}
			else
			{
				// Justify mode splits each half into five equal cells, one digit per cell. For
				// example, a half 50 units wide gives cells 10 wide.
				float iOffset = rectLeft.Width / strLeftPart.Length;
				rectLeft.Width = iOffset ;
				rectRight.Width = iOffset ;
				for (int i = 0; i < 5; ++i)
				{
					g.DrawString(strLeftPart[i].ToString(), font, Brushes.Black, 
						rectLeft, format);

					g.DrawString(strRightPart[i].ToString(), font, Brushes.Black, 
						rectRight, format);

					rectLeft.X += iOffset;
					rectRight.X += iOffset;
					
				}
			}
		}
	}
#endregion

#region Codabar Generator

	public class CodabarGenerator : BarCodeGeneratorBase
	{
		static Hashtable charPattern;
		/// <summary>
		/// The CodabarStartStopPair value, cast to int, indexes this array. Index 0 adds nothing,
		/// while indices 1–4 wrap the text in A…A through D…D.
		/// </summary>
		static char[][] startStopPairs = { null, "AA".ToCharArray(), 
											 "BB".ToCharArray(),
											 "CC".ToCharArray(),
											 "DD".ToCharArray()};
		static string validCharSet = _strCharSetDigits + "-$:/.+";
		/// <summary>
		/// No check character is ever added, and any value assigned is ignored.
		/// </summary>
		public override bool CalcCheckSum 
		{
			get 
			{
				return false;
			}
			set 
			{
			}
		}

		public override BarCodeSymbology SymbologyCode 
		{
			get 
			{
				return BarCodeSymbology.Codabar;
			}
		}

		CodabarStartStopPair startStopSymbols = CodabarStartStopPair.AT; 
		public CodabarStartStopPair StartStopPair
		{
			get { return startStopSymbols; }
			set { startStopSymbols = value; }
		}

		public override float WideNarrowRatio 
		{
			get 
			{
				return _fWideNarrowRatio;
			}
			// Values are clamped into [2, 3], so 3.5 is stored as 3 and 1.5 as 2.
			set 
			{
				if (value < 2.0f)
					value = 2.0f;
				if (value > 3.0f) 
					value = 3.0f;
				_fWideNarrowRatio = value;
			}
		}

		static CodabarGenerator()
		{
			charPattern = new Hashtable();
			// Each letter is one element: 'n' is narrow and 'w' is wide, with widths coming from
			// GetPatternWidth.
			charPattern['0'] = "nnnnnwwn";
			charPattern['1'] = "nnnnwwnn";
			charPattern['2'] = "nnnwnnwn";
			charPattern['3'] = "wwnnnnnn";
			charPattern['4'] = "nnwnnwnn";
			charPattern['5'] = "wnnnnwnn";
			charPattern['6'] = "nwnnnnwn";
			charPattern['7'] = "nwnnwnnn";
			charPattern['8'] = "nwwnnnnn";
			charPattern['9'] = "wnnwnnnn";
			charPattern['-'] = "nnnwwnnn";
			charPattern['$'] = "nnwwnnnn";
			charPattern[':'] = "wnnnwnwn";
			charPattern['/'] = "wnwnnnwn";
			charPattern['.'] = "wnwnwnnn";
			charPattern['+'] = "nnwnwnwn";
			charPattern['A'] = "nnwwnwnn";
			charPattern['B'] = "nwnwnnwn";
			charPattern['C'] = "nnnwnwwn";
			charPattern['D'] = "nnnwwwnn";
		}

		private string AppendStartStopSymbols(string text)
		{
			char[] startStopPair = startStopPairs[(int)startStopSymbols];
			if (startStopPair == null)
				return text;
			Debug.Assert(startStopPair.Length == 2);
			return startStopPair[0] + text 
				+ startStopPair[1];
		}
		protected override char[] PrepareCodeData(string text)
		{
			return AppendStartStopSymbols(text).ToCharArray();
		}

		/// <summary>
		/// The displayed text includes the same start/stop characters that are encoded.
		/// </summary>
		public override string MakeDisplayText(string text)
		{
			return AppendStartStopSymbols(text);
		}
		protected override Hashtable GetPatternTable()
		{
			return charPattern;
		}

		protected override float GetPatternWidth(char pattern)
		{
			// With a ratio of 2.5, "wwnnnnnn" comes to 2×2.5 + 6 = 11 modules.
			return pattern == 'n' ? 
				1.0f : _fWideNarrowRatio;
		}

		protected override string GetValidCharSet()
		{
			return validCharSet;
		}
	}

	#endregion
}
