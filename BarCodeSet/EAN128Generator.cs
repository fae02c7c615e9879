/*
 * Converts GS1-128 input into encodable data and into readable text. Input may use a substitute
 * string, "#" by default, in place of the FNC1 separator. PrepareCodeData swaps that substitute
 * for the FNC1 character before base encoding. MakeDisplayText calls ConvertAIElement repeatedly;
 * each call strips leading FNC1s, takes the first entry in knownAI whose code prefixes the rest,
 * and formats one "(AI)data" field. The shared static table is filled once by the static
 * constructor.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace BarCodeSet
{
	public class EAN128Generator : Code128Generator
	{
		/// <summary>
		/// One table entry: the AI digits, whether its field has a fixed size, and for fixed ones
		/// the total length of AI plus data.
		/// </summary>
		internal class AIElement
		{
			public string ai;
			public int length;
			public bool predefined;
			
			public AIElement(string ai, int length, bool predefined)
			{
				this.ai = ai;
				this.length = length;
				this.predefined = predefined;
			}
		}

		protected const string DefaultFNC1Subst = "#";
		private string fnc1Subst = DefaultFNC1Subst;
		private const char FNC1 = (char)102;
		/// <summary>
		/// One-character string built from the base table's entry at index FNC1; its character is
		/// what separates fields.
		/// </summary>
		internal static string fnc1Char;
		/// <summary>
		/// Searched in insertion order and the first prefix match wins, so a longer code listed
		/// before a shorter one takes priority.
		/// </summary>
		internal static List<AIElement> knownAI;

		public string FNC1Substitute
		{
			get { return fnc1Subst; }
			set { fnc1Subst = value; }
		}
		
		private bool decodeText = true;
		public bool HumanReadableText
		{
			get { return decodeText; }
			set { decodeText = value; }
		}
		
		/// <summary>
		/// Runs once per process before any use, so fnc1Char and knownAI are ready before any
		/// instance converts text.
		/// </summary>
		static EAN128Generator()
		{
			fnc1Char = new string((char)charSetA[FNC1], 1);
			
			knownAI = new List<AIElement>();
			knownAI.Add(new AIElement("8001", 18, true));
			knownAI.Add(new AIElement("8002", 0, false));
			knownAI.Add(new AIElement("8003", 0, false));
			knownAI.Add(new AIElement("8004", 0, false));
			knownAI.Add(new AIElement("8005", 10, true));
			knownAI.Add(new AIElement("8100", 10, true));
			knownAI.Add(new AIElement("8101", 14, true));
			knownAI.Add(new AIElement("8102", 6, true));
			knownAI.Add(new AIElement("240", 0, false));
			knownAI.Add(new AIElement("250", 0, false));
			
			AddKnownAI_Y("310", 10, true);
			AddKnownAI_Y("311", 10, true);
			AddKnownAI_Y("312", 10, true);
			AddKnownAI_Y("313", 10, true);
			AddKnownAI_Y("314", 10, true);
			AddKnownAI_Y("315", 10, true);
			AddKnownAI_Y("316", 10, true);
			AddKnownAI_Y("320", 10, true);
			AddKnownAI_Y("321", 10, true);
			AddKnownAI_Y("322", 10, true);
			AddKnownAI_Y("323", 10, true);
			AddKnownAI_Y("324", 10, true);
			AddKnownAI_Y("325", 10, true);
			AddKnownAI_Y("326", 10, true);
			AddKnownAI_Y("327", 10, true);
			AddKnownAI_Y("328", 10, true);
			AddKnownAI_Y("329", 10, true);
			AddKnownAI_Y("330", 10, true);
			AddKnownAI_Y("331", 10, true);
			AddKnownAI_Y("332", 10, true);
			AddKnownAI_Y("333", 10, true);
			AddKnownAI_Y("334", 10, true);
			AddKnownAI_Y("335", 10, true);
			AddKnownAI_Y("336", 10, true);
			AddKnownAI_Y("340", 10, true);
			AddKnownAI_Y("341", 10, true);
			AddKnownAI_Y("342", 10, true);
			AddKnownAI_Y("343", 10, true);
			AddKnownAI_Y("344", 10, true);
			AddKnownAI_Y("345", 10, true);
			AddKnownAI_Y("346", 10, true);
			AddKnownAI_Y("347", 10, true);
			AddKnownAI_Y("348", 10, true);
			AddKnownAI_Y("349", 10, true);
			AddKnownAI_Y("350", 10, true);
			AddKnownAI_Y("351", 10, true);
			AddKnownAI_Y("352", 10, true);
			AddKnownAI_Y("353", 10, true);
			AddKnownAI_Y("354", 10, true);
			AddKnownAI_Y("355", 10, true);
			AddKnownAI_Y("356", 10, true);
			AddKnownAI_Y("360", 10, true);
			AddKnownAI_Y("361", 10, true);
			AddKnownAI_Y("362", 10, true);
			AddKnownAI_Y("363", 10, true);
			AddKnownAI_Y("364", 10, true);
			AddKnownAI_Y("365", 10, true);
			AddKnownAI_Y("366", 10, true);
			AddKnownAI_Y("367", 10, true);
			AddKnownAI_Y("368", 10, true);
			AddKnownAI_Y("369", 10, true);
			
			knownAI.Add(new AIElement("400", 0, false));
			knownAI.Add(new AIElement("410", 16, true));
			knownAI.Add(new AIElement("411", 16, true));
			knownAI.Add(new AIElement("412", 16, true));
			knownAI.Add(new AIElement("420", 0, false));
			knownAI.Add(new AIElement("421", 0, false));
			// For "00" the length 20 means 2 AI digits plus 18 data characters.
			knownAI.Add(new AIElement("00", 20, true));
			knownAI.Add(new AIElement("01", 16, true));
			knownAI.Add(new AIElement("02", 16, true));
			knownAI.Add(new AIElement("03", 16, true));
			knownAI.Add(new AIElement("04", 18, true));
			knownAI.Add(new AIElement("11", 8, true));
			knownAI.Add(new AIElement("13", 8, true));
			knownAI.Add(new AIElement("15", 8, true));
			knownAI.Add(new AIElement("17", 8, true));
			knownAI.Add(new AIElement("20", 4, true));
			// Predefined but sized by the digit after "23", which ConvertAIElementCore handles as
			// a special case.
			knownAI.Add(new AIElement("23", 0, true));
			knownAI.Add(new AIElement("10", 0, false));
			knownAI.Add(new AIElement("21", 0, false));
			knownAI.Add(new AIElement("22", 0, false));
			knownAI.Add(new AIElement("30", 0, false));
			knownAI.Add(new AIElement("37", 0, false));
			knownAI.Add(new AIElement("90", 0, false));
			knownAI.Add(new AIElement("91", 0, false));
			knownAI.Add(new AIElement("92", 0, false));
			knownAI.Add(new AIElement("93", 0, false));
			knownAI.Add(new AIElement("94", 0, false));
			knownAI.Add(new AIElement("95", 0, false));
			knownAI.Add(new AIElement("96", 0, false));
			knownAI.Add(new AIElement("97", 0, false));
			knownAI.Add(new AIElement("98", 0, false));
			knownAI.Add(new AIElement("99", 0, false));
		}
		
		/// <summary>
		/// The loop runs i from 0 to 8, so "310" adds "3100" through "3108".
		/// </summary>
		private static void AddKnownAI_Y(string prefix, int length, bool predefined)
		{
			for (int i = 0; i < 9; i++)
			{
				string ai = String.Format("{0}{1}", prefix, i);
				knownAI.Add(new AIElement(ai, length, predefined));
			}
		}

		/// <summary>
		/// Formats one field from the AI at from and moves from past what it consumed.
		/// ConvertAIElement always passes from = 0 on trimmed text, so comparing ai.length with
		/// text.Length is the same as checking what remains.
		/// </summary>
		internal static string ConvertAIElementCore(string text, ref int from, AIElement ai)
		{
			string result;
			if (ai.predefined)
			{
				if (ai.ai == "23")
				{
					// The digit after "23" gives the data length. It is kept inside the
					// parentheses along with the AI.
					int length = Char2Int(text[from + ai.ai.Length]);
					result = String.Format("({0}){1}", text.Substring(from, ai.ai.Length + 1),
						text.Substring(from + ai.ai.Length + 1, length));
					from += (ai.ai.Length + 1 + length);
				}
				else
				{
					// Text shorter than the fixed size is taken whole, not cut off with an
					// exception.
					if (ai.length > text.Length)
					{
						result = String.Format("({0}){1}", ai.ai, text.Substring(from + ai.ai.Length));
						from = text.Length;
					}
					else
					{
						// Example: "0112345678901231" with AI "01" (length 16) gives
						// "(01)12345678901231" and from = 16.
						result = String.Format("({0}){1}", ai.ai, text.Substring(from + ai.ai.Length, ai.length - ai.ai.Length));
						from += ai.length;
					}
				}
			}
			else
			{
				// A variable field ends at the next separator. If there is none, it runs to the
				// end. from then skips past the separator.
				int to = text.IndexOf(fnc1Char, from);
				if (to <= 0)
				{
					result = String.Format("({0}){1}", ai.ai, text.Substring(from + ai.ai.Length));
					from = text.Length;
				}
				else
				{
					result = String.Format("({0}){1}", ai.ai, text.Substring(from + ai.ai.Length, to - (from + ai.ai.Length)));
					from = to + 1;
				}
			}
			return result;
		}
		
		internal static string ConvertAIElement(string text, ref int from)
		{
			string result = String.Empty;
			
			int textLength = text.Length;
			// from advances along with i, so leading separators are skipped in the caller's index
			// as well.
			for (int i = from; i < textLength; i++, from++)
			{
				if (text[i] != (char)charSetA[FNC1]) { break; }
			}

			text = text.Substring(from);
			
			int aiCount = knownAI.Count;
			for (int i = 0; i < aiCount; i++)
			{
				AIElement ai = knownAI[i];
				if (text.StartsWith(ai.ai))
				{
					int correction = 0;
					// correction counts characters consumed in the trimmed text. It is added back
					// to map onto the caller's index.
					result = ConvertAIElementCore(text, ref correction, ai);
					from += correction;
					break;
				}
			}
			
			// No known AI matched. The text up to the next separator is emitted with no
			// parentheses.
			if (StringHelper.IsNullOrEmpty(result))
			{
				int to = text.IndexOf(fnc1Char);
				if (to <= 0)
				{
					result = text.Substring(0);
					// With no separator, to is -1. from becomes -1, which ends the caller's loop.
					from = to;
				}
				else
				{
					result = text.Substring(0, to);
					from += (to + 1);
				}
			}
			// Strips any separators left in the data.
			return result.Replace(fnc1Char, String.Empty);
		}
		
		public override string MakeDisplayText(string text)
		{
			if (decodeText)
			{
				// Replace throws on an empty or null old value, so an unset substitute skips the
				// swap.
				if (!StringHelper.IsNullOrEmpty(fnc1Subst))
					text = text.Replace(fnc1Subst, fnc1Char);
				
				StringBuilder resultText = new StringBuilder();
				
				int from = 0;
				int textLength = text.Length;
				bool cond;
				// Example: "011234567890123110ABC#17251231" yields
				// "(01)12345678901231(10)ABC(17)251231", with from going to 16, 22 and then 30.
				do
				{
					resultText.Append(ConvertAIElement(text, ref from));
					cond = from >= 0 && from < textLength;
				}
				while (cond);
				return resultText.ToString();
			}
			
			// Without decoding, the substitute is simply removed, so the separator never appears
			// in the shown text.
			if (!StringHelper.IsNullOrEmpty(fnc1Subst))
				text = text.Replace(fnc1Subst, String.Empty);
			
			return text;
		}

		public EAN128Generator()
		{
		}

		protected override void InsertControlCharsIndexes(ArrayList text)
		{
			// Adds the FNC1 value, boxed as a char, to the given list.
			text.Add(FNC1);
		}
		
		protected override char[] PrepareCodeData(string text)
		{
			// Turns each substitute into the real FNC1 character, so the base encoder writes
			// separators where the caller put the substitute.
			if (!StringHelper.IsNullOrEmpty(fnc1Subst))
				text = text.Replace(fnc1Subst, fnc1Char);
			return base.PrepareCodeData(text);
		}
	}
}
