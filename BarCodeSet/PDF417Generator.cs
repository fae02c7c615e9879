using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.PDF417.Internal;

namespace BarCodeSet
{
	/// <summary>
	/// PDF417, encoded by ZXing. The pattern is one bool[] of modules per symbol row. A row is one
	/// module high and a module column 1/YToXRatio of a module wide, so that BarCode's height,
	/// module times Rows, holds the symbol. Columns is the number of data columns; Rows is the
	/// least number of rows, and after encoding the number the symbol has.
	/// </summary>
	public class PDF417Generator : BarCodeGeneratorBase
	{
		private int _nRows = 3;
		private int _nColumns = 1;
		private float _fYToXRatio = 3f;
		private bool _bTruncateSymbol = false;
		private PDF417CompactionMode _cmCompactionMode = PDF417CompactionMode.Text;
		private ErrorCorrectionLevel _eclErrorCorrectionLevel = ErrorCorrectionLevel.Level2;

		public override BarCodeSymbology SymbologyCode
		{
			get
			{
				return BarCodeSymbology.PDF417;
			}
		}

		public int Rows
		{
			get
			{
				return _nRows;
			}
			set
			{
				_nRows = value;
			}
		}

		public int Columns
		{
			get
			{
				return _nColumns;
			}
			set
			{
				_nColumns = value;
			}
		}

		public float YToXRatio
		{
			get
			{
				return _fYToXRatio;
			}
			set
			{
				_fYToXRatio = value;
			}
		}

		/// <summary>
		/// Truncated (compact) PDF417: no right row indicator and a one-module stop pattern.
		/// </summary>
		public bool TruncateSymbol
		{
			get
			{
				return _bTruncateSymbol;
			}
			set
			{
				_bTruncateSymbol = value;
			}
		}

		public PDF417CompactionMode CompactionMode
		{
			get
			{
				return _cmCompactionMode;
			}
			set
			{
				_cmCompactionMode = value;
			}
		}

		public ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return _eclErrorCorrectionLevel;
			}
			set
			{
				_eclErrorCorrectionLevel = value;
			}
		}

		private BitMatrix Encode(string text)
		{
			Dictionary<EncodeHintType, object> hints = new Dictionary<EncodeHintType, object>();
			hints[EncodeHintType.MARGIN] = 0;
			hints[EncodeHintType.PDF417_ASPECT_RATIO] = PDF417AspectRatio.A1;
			hints[EncodeHintType.ERROR_CORRECTION] = (PDF417ErrorCorrectionLevel)(int)_eclErrorCorrectionLevel;
			hints[EncodeHintType.PDF417_COMPACT] = _bTruncateSymbol;
			hints[EncodeHintType.PDF417_COMPACTION] =
				_cmCompactionMode == PDF417CompactionMode.Binary ? Compaction.BYTE : Compaction.AUTO;
			hints[EncodeHintType.PDF417_DIMENSIONS] = new Dimensions(_nColumns, _nColumns, Math.Min(_nRows, 90), 90);
			foreach (char c in text)
			{
				if (c > 255)
				{
					hints[EncodeHintType.CHARACTER_SET] = "UTF-8";
					break;
				}
			}
			try
			{
				return new ZXing.PDF417.PDF417Writer().encode(text, BarcodeFormat.PDF_417, 0, 0, hints);
			}
			catch (WriterException)
			{
				return null;
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		public override bool IsValidText(string text)
		{
			return !StringHelper.IsNullOrEmpty(text) && Encode(text) != null;
		}

		public override ArrayList MakeBarCodePattern(string text)
		{
			ArrayList pattern = new ArrayList();
			BitMatrix matrix = Encode(text);
			if (matrix == null)
				return pattern;
			for (int y = 0; y < matrix.Height; y++)
			{
				bool[] row = new bool[matrix.Width];
				for (int x = 0; x < matrix.Width; x++)
					row[x] = matrix[x, y];
				pattern.Add(row);
			}
			_nRows = matrix.Height;
			return pattern;
		}

		public override float CalcBarCodeWidth(ArrayList pattern)
		{
			if (pattern.Count == 0)
				return 0;
			return ((bool[])pattern[0]).Length / _fYToXRatio;
		}

		public override void DrawBarCode(Graphics g, RectangleF rect, ArrayList pattern, float module, bool showText)
		{
			float moduleWidth = module / _fYToXRatio;
			float y = rect.Y;
			foreach (bool[] row in pattern)
			{
				for (int x = 0; x < row.Length; x++)
				{
					if (!row[x])
						continue;
					int start = x;
					while (x + 1 < row.Length && row[x + 1])
						x++;
					g.FillRectangle(Brushes.Black, rect.X + start * moduleWidth, y, (x - start + 1) * moduleWidth, module);
				}
				y += module;
			}
		}

		/// <summary>
		/// A PDF417 symbol has no caption.
		/// </summary>
		public override void DrawBarCodeText(Graphics g, string str, Font font, RectangleF rectText,
			StringFormat format, TextAlignment alignment, float module)
		{
		}
	}
}
