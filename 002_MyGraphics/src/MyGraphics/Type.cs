namespace MyGraphics
{
	public enum BKType
	{
		Computer,
		Local
	}
	/// <summary>
	/// Members have no explicit values, so they take 0 to 7 in the order shown.
	/// </summary>
	public enum CharType
	{
		Control,
		Letter_English,
		Letter_Chinese,
		Number,
		Separator,
		Symbol,
		WhiteSpace,
		Other
	}
}
