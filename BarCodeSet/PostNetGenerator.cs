using System;
using System.Collections;
using System.Drawing;

namespace BarCodeSet
{
	/// <summary>
	/// POSTNET: digits as five bars each, two of them full height and three half height, between
	/// two full frame bars. With CalcCheckSum the check digit that brings the digit sum to a
	/// multiple of 10 is appended. In the pattern a half-height bar has a negative width.
	/// </summary>
	public class PostNetGenerator : BarCodeGeneratorBase
	{
		private static Hashtable _htCharPattern = new Hashtable();

		static PostNetGenerator()
		{
			// 'f' full bar, 'h' half bar, 'n' space; '|' is a frame bar.
			_htCharPattern['0'] = "fnfnhnhnhn";
			_htCharPattern['1'] = "hnhnhnfnfn";
			_htCharPattern['2'] = "hnhnfnhnfn";
			_htCharPattern['3'] = "hnhnfnfnhn";
			_htCharPattern['4'] = "hnfnhnhnfn";
			_htCharPattern['5'] = "hnfnhnfnhn";
			_htCharPattern['6'] = "hnfnfnhnhn";
			_htCharPattern['7'] = "fnhnhnhnfn";
			_htCharPattern['8'] = "fnhnhnfnhn";
			_htCharPattern['9'] = "fnhnfnhnhn";
			_htCharPattern['|'] = "fn";
		}

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.PostNet;
			}
		}

		protected override char[] PrepareCodeData(string text)
		{
			if (CalcCheckSum)
			{
				int sum = 0;
				foreach (char c in text)
					sum += c - '0';
				text += (char)('0' + (10 - sum % 10) % 10);
			}
			return ("|" + text + "|").ToCharArray();
		}

		protected override Hashtable GetPatternTable()
		{
			return _htCharPattern;
		}

		protected override float GetPatternWidth(char pattern)
		{
			if (pattern == 'n')
				return 1.5f;
			return pattern == 'h' ? -1f : 1f;
		}

		public override void DrawBarCode(Graphics g, RectangleF rect, ArrayList pattern, float module, bool showText)
		{
			float x = rect.X;
			for (int i = 0; i < pattern.Count; i++)
			{
				float w = (float)pattern[i] * module;
				if (i % 2 == 0)
				{
					float height = w < 0 ? rect.Height / 2 : rect.Height;
					g.FillRectangle(Brushes.Black, x, rect.Bottom - height, Math.Abs(w), height);
				}
				x += Math.Abs(w);
			}
		}
	}
}
