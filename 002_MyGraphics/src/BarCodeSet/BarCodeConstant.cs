using System;
namespace BarCodeSet
{
	/// <summary>
	/// Serialized data keeps the integer values, so new members go at the end and existing ones
	/// keep their order.
	/// </summary>
	[Serializable]
	public enum BarCodeOrientation
	{
		Normal,
		UpsideDown,
		RotateLeft,
		RotateRight
	}
	public enum CodabarStartStopPair
	{
		None,
		AT,
		BN,
		CStar,
		DE
	}
	public enum MSICheckSum
	{
		None,
		Modulo10,
		DoubleModulo10
	}
	public enum Code128Charset
	{
		/// <summary>
		/// CharsetB and CharsetC take 104 and 105 by following CharsetA, so CharsetAuto is set to 0
		/// to stay apart from them.
		/// </summary>
		CharsetA = 103,
		CharsetB,
		CharsetC,
		CharsetAuto = 0
	}
	[Serializable]
	public enum PDF417CompactionMode
	{
		Binary,
		Text
	}
	[Serializable]
	public enum TextAlignment
	{
		Left,
		Center,
		Right,
		Justify
	}
}
