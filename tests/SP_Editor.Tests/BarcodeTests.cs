using System;
using System.Collections;
using System.Text;
using BarCodeSet;
using Xunit;

namespace SP_Editor.Tests
{
	public class BarcodeTests
	{
		// The generator's pattern as modules: 1 for bar, 0 for space.
		static string Modules(BarCodeGeneratorBase gen, string text)
		{
			StringBuilder sb = new StringBuilder();
			ArrayList pattern = gen.MakeBarCodePattern(text);
			for (int i = 0; i < pattern.Count; i++)
				sb.Append(i % 2 == 0 ? '1' : '0', (int)Math.Round((float)pattern[i]));
			return sb.ToString();
		}

		[Fact]
		public void EanAndUpcGetTheirCheckDigit()
		{
			Assert.Equal("4006381333931", new EAN13Generator().MakeDisplayText("400638133393"));
			// A typed check digit is recomputed, not trusted.
			Assert.Equal("4006381333931", new EAN13Generator().MakeDisplayText("4006381333937"));
			// UPC-A is drawn as the EAN-13 code with a leading 0.
			Assert.Equal("0036000291452", new UPCAGenerator().MakeDisplayText("03600029145"));
			// A full UPC-A keeps its number system digit; its check digit is recomputed.
			Assert.Equal("0036000291452", new UPCAGenerator().MakeDisplayText("036000291452"));
			Assert.Equal(Modules(new EAN13Generator(), "0036000291452"), Modules(new UPCAGenerator(), "036000291452"));
		}

		[Fact]
		public void Code39Pattern()
		{
			Code39Generator gen = new Code39Generator();
			gen.WideNarrowRatio = 3;
			gen.CalcCheckSum = false;
			const string star = "100010111011101", a = "111010100010111";
			Assert.Equal(star + "0" + a + "0" + star + "0", Modules(gen, "A"));
			Assert.Equal("*A*", gen.MakeDisplayText("A"));
		}

		[Fact]
		public void Code128Pattern()
		{
			// Start B, A, B, C, check value 1, stop.
			Assert.Equal("11010010000" + "10100011000" + "10001011000" + "10001000110" + "11001101100" + "1100011101011",
				Modules(new Code128Generator(), "ABC"));
			// frmControlCode's escapes stand for control codes: \R is ESC.
			Assert.Equal(Modules(new Code128Generator(), "A\u001bB"), Modules(new Code128Generator(), "A\\RB"));
			// EAN-128 starts with FNC1 (here after start C); '#' is its separator.
			Assert.StartsWith("11010011100" + "11110101110", Modules(new EAN128Generator(), "0112345678901231#10AB"));
		}

		[Theory]
		[InlineData(typeof(EAN13Generator), "12345678901234", false)]
		[InlineData(typeof(EAN13Generator), "12A4", false)]
		[InlineData(typeof(EAN8Generator), "123456789", false)]
		[InlineData(typeof(Code39Generator), "abc", false)]
		[InlineData(typeof(Code93ExtendedGenerator), "abc", true)]
		[InlineData(typeof(Code128Generator), "中文", false)]
		[InlineData(typeof(PDF417Generator), "中文 PDF417", true)]
		public void ValidText(Type generator, string text, bool valid)
		{
			BarCodeGeneratorBase gen = (BarCodeGeneratorBase)Activator.CreateInstance(generator);
			Assert.Equal(valid, gen.IsValidText(text));
		}

		[Fact]
		public void SymbologyChangeKeepsSerialDataAndCodabarPair()
		{
			// A barcode with a serial number, as frmMain inserts it, then switched to Codabar.
			MyGraphics.BarCode barcode = new MyGraphics.BarCode();
			barcode.HasSN = true;
			barcode.StartStopPair = CodabarStartStopPair.BN;
			barcode.CodeData = "12#001#";
			barcode.Symbology = BarCodeSymbology.Codabar;
			Assert.Equal("12#001#", barcode.CodeData);
			Assert.True(barcode.PrepareDatas());
			Assert.Equal("B12001B", barcode.DisplayText);
		}

		[Fact]
		public void SerialStepLeavesDataWithoutTwoMarks()
		{
			// A barcode with a serial number whose data was retyped without the '#' marks.
			MyGraphics.BarCode barcode = new MyGraphics.BarCode();
			barcode.HasSN = true;
			barcode.CodeData = "12345";
			Assert.Equal(String.Empty, barcode.GetSNString());
			barcode.IncreaseSN();
			Assert.Equal("12345", barcode.CodeData);
			barcode.CodeData = "AB#12";
			barcode.IncreaseSN();
			Assert.Equal("AB#12", barcode.CodeData);
			barcode.CodeData = "AB#19#";
			barcode.IncreaseSN();
			Assert.Equal("AB#20#", barcode.CodeData);
		}

		[Fact]
		public void Pdf417SettingsSurviveAReload()
		{
			// An opened document's barcode rebuilds its generator in OnReload.
			MyGraphics.BarCode barcode = new MyGraphics.BarCode();
			barcode.Symbology = BarCodeSymbology.PDF417;
			barcode.Columns = 5;
			barcode.OnReload();
			Assert.Equal(5, barcode.Columns);
		}

		[Fact]
		public void Pdf417RowsGrowToHoldTheData()
		{
			PDF417Generator gen = new PDF417Generator();
			ArrayList rows = gen.MakeBarCodePattern(new string('7', 200));
			Assert.True(rows.Count > 3);
			Assert.Equal(rows.Count, gen.Rows);
			// 1 data column: start, left and right row indicators, the column, stop (17*4+18).
			Assert.Equal(86 / 3f, gen.CalcBarCodeWidth(rows), 3);
		}
	}
}
