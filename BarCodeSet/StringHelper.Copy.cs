using System;
namespace BarCodeSet
{
	/// <summary>
	/// Static helper that extends the functionality of the <see cref="System.String"/> class.
	/// </summary>
	public class StringHelper
	{
		/// <summary>
		/// Determines whether the specified value is null or the empty string.
		/// </summary>
		/// <param name="value">A string to test.</param>
		/// <returns><b>true</b> if the specified string is null or the empty string;
		/// otherwise, <b>false</b>.</returns>
		public static bool IsNullOrEmpty(string value)
		{
			// Behaves the same as string.IsNullOrEmpty: null and "" both return true.
			if (value != null)
			{
				return value.Length == 0;
			}
			return true;
		}

		/// <summary>
		/// Throws FormatException when the pattern is malformed, or when it refers to any index
		/// above {0}, since only one argument is passed. For example "{0:D}" passes and "{1}"
		/// throws.
		/// </summary>
		public static void ValidateFormatString(string formatString) 
		{
			// Test the string by formatting it with nothing...
			string test = string.Format(formatString, string.Empty);
		}
	}
}
