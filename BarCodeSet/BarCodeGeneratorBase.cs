using System;
using System.Collections;
using System.Drawing;
using ZXing.OneD;

namespace BarCodeSet
{
	/// <summary>
	/// Base of every symbology generator. A bar pattern is an ArrayList of float widths in modules,
	/// bar and space by turns, starting with a bar. A generator gets it either from its own pattern
	/// table (one "n"/"w" string per character, sized by GetPatternWidth) or from the ZXing writer
	/// that GetWriter returns. Widths on the page are these numbers times the module. The spacing
	/// (GetLeftSpacing, GetRightSpacing) is room beside the bars for caption digits; it is counted
	/// in the width but not scaled by the module.
	/// </summary>
	public abstract class BarCodeGeneratorBase
	{
		protected const string _strCharSetDigits = "0123456789";

		protected float _fWideNarrowRatio = 3f;
		protected bool _bCalcCheckSum = true;

		public virtual bool CalcCheckSum
		{
			get
			{
				return _bCalcCheckSum;
			}
			set
			{
				_bCalcCheckSum = value;
			}
		}

		public virtual float WideNarrowRatio
		{
			get
			{
				return _fWideNarrowRatio;
			}
			set
			{
				_fWideNarrowRatio = value;
			}
		}

		public virtual string Name
		{
			get
			{
				return SymbologyCode.ToString();
			}
		}

		public abstract BarCodeSymbology SymbologyCode
		{
			get;
		}

		#region Overridables

		/// <summary>
		/// The characters that are encoded, with any start, stop and check characters.
		/// </summary>
		protected virtual char[] PrepareCodeData(string text)
		{
			return text.ToCharArray();
		}

		public virtual string MakeDisplayText(string text)
		{
			return text;
		}

		protected virtual Hashtable GetPatternTable()
		{
			return null;
		}

		protected virtual float GetPatternWidth(char pattern)
		{
			return pattern == 'w' ? _fWideNarrowRatio : 1.0f;
		}

		protected virtual string GetValidCharSet()
		{
			return _strCharSetDigits;
		}

		/// <summary>
		/// The ZXing writer of a symbology that ZXing encodes; null where the pattern table is used.
		/// </summary>
		protected virtual OneDimensionalCodeWriter GetWriter()
		{
			return null;
		}

		protected virtual float GetLeftSpacing()
		{
			return 0f;
		}

		protected virtual float GetRightSpacing()
		{
			return 0f;
		}

		#endregion

		public virtual bool IsValidText(string text)
		{
			if (StringHelper.IsNullOrEmpty(text))
				return false;
			string validCharSet = GetValidCharSet();
			foreach (char c in text)
			{
				if (validCharSet.IndexOf(c) < 0)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns an empty list when the text cannot be encoded.
		/// </summary>
		public virtual ArrayList MakeBarCodePattern(string text)
		{
			ArrayList pattern = new ArrayList();
			char[] data = PrepareCodeData(text);
			OneDimensionalCodeWriter writer = GetWriter();
			if (writer != null)
			{
				bool[] modules;
				try
				{
					modules = writer.encode(new string(data));
				}
				catch (ArgumentException)
				{
					return pattern;
				}
				// Runs of equal modules become widths; a code that starts with a space gets an
				// empty first bar so that bars stay at the even places.
				bool bar = true;
				float width = 0;
				foreach (bool module in modules)
				{
					if (module != bar)
					{
						pattern.Add(width);
						bar = module;
						width = 0;
					}
					width++;
				}
				pattern.Add(width);
				return pattern;
			}
			Hashtable table = GetPatternTable();
			foreach (char c in data)
			{
				string symbols = (string)table[c];
				if (symbols == null)
					return new ArrayList();
				foreach (char symbol in symbols)
				{
					pattern.Add(GetPatternWidth(symbol));
				}
			}
			return pattern;
		}

		public float GetSpacingWidth()
		{
			return GetLeftSpacing() + GetRightSpacing();
		}

		/// <summary>
		/// The bar width in modules plus the spacing.
		/// </summary>
		public virtual float CalcBarCodeWidth(ArrayList pattern)
		{
			float width = 0;
			foreach (float w in pattern)
			{
				width += Math.Abs(w);
			}
			return width + GetSpacingWidth();
		}

		/// <summary>
		/// Draws the bars into rect; with the caption shown they start after the left spacing.
		/// </summary>
		public virtual void DrawBarCode(Graphics g, RectangleF rect, ArrayList pattern, float module, bool showText)
		{
			float x = rect.X;
			if (showText)
				x += GetLeftSpacing();
			for (int i = 0; i < pattern.Count; i++)
			{
				float w = (float)pattern[i] * module;
				if (i % 2 == 0)
					g.FillRectangle(Brushes.Black, x, rect.Y, w, rect.Height);
				x += w;
			}
		}

		/// <summary>
		/// rectText comes with the unscaled width of the code; the caption goes under the bars,
		/// one cell a character when justified.
		/// </summary>
		public virtual void DrawBarCodeText(Graphics g, string str, Font font, RectangleF rectText,
			StringFormat format, TextAlignment alignment, float module)
		{
			rectText.X += GetLeftSpacing();
			rectText.Width = (rectText.Width - GetSpacingWidth()) * module;
			DrawText(g, str, font, rectText, format, alignment);
		}

		protected static void DrawText(Graphics g, string str, Font font, RectangleF rect,
			StringFormat format, TextAlignment alignment)
		{
			if (alignment != TextAlignment.Justify || str.Length == 0)
			{
				g.DrawString(str, font, Brushes.Black, rect, format);
				return;
			}
			rect.Width /= str.Length;
			foreach (char c in str)
			{
				g.DrawString(c.ToString(), font, Brushes.Black, rect, format);
				rect.X += rect.Width;
			}
		}

		/// <summary>
		/// Modulo 10 check digit with weights 3 and 1 from the right (EAN, UPC, 2 of 5).
		/// </summary>
		protected static char CalcModulo10(string digits)
		{
			int sum = 0;
			for (int i = digits.Length - 1, weight = 3; i >= 0; i--, weight = 4 - weight)
			{
				sum += (digits[i] - '0') * weight;
			}
			return (char)('0' + (10 - sum % 10) % 10);
		}
	}
}
