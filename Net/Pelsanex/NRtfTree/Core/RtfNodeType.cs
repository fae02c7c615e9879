namespace Net.Pelsanex.NRtfTree.Core
{
	/// <summary>
	/// Operation type associated with a RTF node
	/// </summary>
	public enum RtfNodeType
	{
		/// <summary>
		/// Document root node
		/// </summary>
		Root,
		/// <summary>
		/// Keyword
		/// </summary>
		Keyword,
		/// <summary>
		/// Control symbol
		/// </summary>
		Control,
		/// <summary>
		/// Plain text
		/// </summary>
		Text,
		/// <summary>
		/// Group
		/// </summary>
		Group,
		/// <summary>
		/// No type
		/// </summary>
		None
	}
}
