namespace BarCodeSet
{
    /// <summary>
    /// To test whether a string is null or empty.
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// To test whether a string is null or empty.
        /// </summary>
        /// <param name="value">The string to be tested.</param>
        /// <returns><b>true</b> if string is null or empty, <b>false</b> otherwise.</returns>
        public static bool IsNullOrEmpty(string value)
        {
            return value == null || value.Length == 0;
        }

        /// <summary>
        /// Throws if the string is not a usable format with a single argument, for example "{1}" or
        /// an unclosed brace; the result is discarded.
        /// </summary>
        public static void ValidateFormatString(string formatString)
        {
            string.Format(formatString, string.Empty);
        }
    }
}
