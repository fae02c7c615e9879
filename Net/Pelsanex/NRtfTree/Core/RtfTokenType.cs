namespace Net.Pelsanex.NRtfTree.Core
{
	/// <summary>
	/// RTF element type
	/// </summary>
	public enum RtfTokenType
	{
		/// <summary>
		/// No type
		/// </summary>
		None,
		/// <summary>
		/// Keyword
		/// </summary>
		Keyword,
		/// <summary>
		/// Control symbol
		/// </summary>
		Control,
		/// <summary>
		/// Text
		/// </summary>
		Text,
		/// <summary>
		/// Document end
		/// </summary>
		Eof,
		/// <summary>
		/// Start of a group
		/// </summary>
		GroupStart,
		/// <summary>
		/// End of a group
		/// </summary>
		GroupEnd
	};
}
