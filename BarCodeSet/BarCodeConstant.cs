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
	/// <summary>
	/// The symbology a BarCode draws with. Documents store the number, so the order is fixed: new
	/// members go at the end.
	/// </summary>
	[Serializable]
	public enum BarCodeSymbology
	{
		Code39,
		Industrial2of5,
		EAN13,
		EAN8,
		UPCA,
		UPCE0,
		UPCE1,
		Codabar,
		Code128,
		EAN128,
		Code11,
		Code93,
		Code93Extended,
		PostNet,
		Matrix2of5,
		MSI,
		PDF417
	}
	/// <summary>
	/// PDF417 error correction level 0 to 8; documents store the number.
	/// </summary>
	[Serializable]
	public enum ErrorCorrectionLevel
	{
		Level0,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
		Level7,
		Level8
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
