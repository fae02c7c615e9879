/*
 * Represents a barcode as a canvas shape and leaves the encoding to a BarCodeSet generator, which
 * is chosen by the symbology. Most setters write both the local field and the matching generator
 * property, so the fields can rebuild the generator. The generator and string format are not
 * serialized, and OnReload rebuilds them after loading. PrepareDatas turns the code data into the
 * cached display text, width pattern and width that Draw, GetBound and the background use, so it
 * must run again after the data changes. When serial numbers are on, the text between the first
 * two '#' characters is a counter that IncreaseSN steps. The class also draws selection knobs,
 * hit-tests them and shows XOR outlines through GDI calls while the user drags or resizes.
 */
namespace MyGraphics
{
	using System;
	using System.Drawing;
	using System.Drawing.Text;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using BarCodeSet;

	/// <summary>
	/// BarCode
	/// </summary>
	[Serializable]
	public class BarCode : GBase
	{
		#region Variable

		// BarcodeSymbolology
		private BarCodeSet.BarCodeSymbology _bcSymbology = BarCodeSet.BarCodeSymbology.Code39;

		/// <summary>
		/// Not serialized, so after loading it stays null until OnReload runs. Draw checks for
		/// null, but most other members use it without a check.
		/// </summary>
		[NonSerialized]
		private BarCodeSet.BarCodeGeneratorBase _bcGenerator = null;

		/// <summary>
		/// Raw code data, which may hold '#' markers around a serial number. The setters validate
		/// it with the markers removed, but store it with them.
		/// </summary>
		private string _strCodeData = String.Empty;

		/// <summary>
		/// Copied into every generator that GetBarCodeGenerator creates, so it survives a change of
		/// symbology.
		/// </summary>
		private bool _bCalcCheckSum = true;

		/// <summary>
		/// Holds the value the generator reports back after assignment, not the value the caller
		/// passed in.
		/// </summary>
		private float _fWideNarrowRatio = 3f;

		/// <summary>
		/// Scale factor for bar widths in Size, GetBound and the background. For PDF417 it is also
		/// the height of each row.
		/// </summary>
		private float _fModule = 1f;

		/// <summary>
		/// Filled only by PrepareDatas from the generator, and cleared when the code data is found
		/// invalid.
		/// </summary>
		private string _strDisplayText = String.Empty;

		/// <summary>
		/// Pattern from the generator. Drawing and width calculation read it, and it is emptied
		/// when the code data is invalid.
		/// </summary>
		private ArrayList _aBarCodeWidthPattern = new ArrayList();

		// Position of BarCode and size info
		private PointF _pfPosition = PointF.Empty;

		/// <summary>
		/// Width in pattern units before Module scaling, set by PrepareDatas. It is 0 while there
		/// is no valid data.
		/// </summary>
		private float _fWidth = 0;

		/// <summary>
		/// Bar height for linear symbologies. EndSize keeps it between 16 and 60, and PDF417 height
		/// comes from rows times Module instead.
		/// </summary>
		private float _fHeight = 60;

		#region TextInfo

		/// <summary>
		/// Justify gives the same centered StringFormat as Center in GetStringFormat.
		/// </summary>
		private TextAlignment _textAlignment = TextAlignment.Justify;

		/// <summary>
		/// Not serialized; it is always rebuilt from _textAlignment by the constructor, the
		/// TextAlignment setter, Copy and OnReload.
		/// </summary>
		[NonSerialized]
		private StringFormat _stringFormat = StringFormat.GenericTypographic;

		/// <summary>
		/// When true, Draw takes 11 units off the bar height for the text line, and PrepareDatas
		/// keeps the spacing width in _fWidth.
		/// </summary>
		private bool _bShowText = true;

		#endregion

		#region RepeatAreaPadding

		/// <summary>
		/// Turns on the Left/Top offset and Left/Right width from _rtPaddingSetup. GetBound still
		/// adds Top and Bottom to the height when this is false.
		/// </summary>
		private bool _bHasPadding = false;

		private PaddingSetup _rtPaddingSetup = new PaddingSetup();

		#endregion

		#region Use in serial number

		/// <summary>
		/// Turns on '#' serial-number handling in PrepareDatas, GetSNString and IncreaseSN.
		/// </summary>
		private bool _bHasSN = false;

		/// <summary>
		/// Exposed through Length and carried over by Copy. No other member shown here reads it.
		/// </summary>
		private int _nLen = -1;

		#endregion

		#region Codabar properties define

		/// <summary>
		/// Pushed into the generator whenever the symbology is Codabar, including after a symbology
		/// change, Copy and OnReload.
		/// </summary>
		private CodabarStartStopPair _startStopPair = CodabarStartStopPair.AT;

		#endregion

		#region PDF417 properties define

		/// <summary>
		/// The PDF417 fields mirror the generator. Each new PDF417 generator from
		/// GetBarCodeGenerator overwrites them with its own defaults.
		/// </summary>
		private PDF417CompactionMode _cmCompactionMode = PDF417CompactionMode.Text;

		private bool _bTruncateSymbol = false;

		private ErrorCorrectionLevel _eclErrorCorrectionLevel = ErrorCorrectionLevel.Level2;

		/// <summary>
		/// The setter keeps this at 3 or more.
		/// </summary>
		private float _fYToXRatio = 3f;

		/// <summary>
		/// The setter clamps this to 1..30.
		/// </summary>
		private int _nColumns = 1;

		/// <summary>
		/// The setter clamps this to 3..90.
		/// </summary>
		private int _nRows = 3;

		#endregion

		#endregion

		#region Constructor

		public BarCode()
		{
			// The generator and format are built before any setter can run, because the setters
			// use _bcGenerator directly.
			_nID = ObjectIDs.BarCode;

			_bcGenerator = GetBarCodeGenerator( _bcSymbology );

			_stringFormat = GetStringFormat( _textAlignment ); 
		}

		#endregion

		#region Method - Property

		/// <summary>
		/// BarcodeSymbology
		/// </summary>
		public BarCodeSet.BarCodeSymbology Symbology
		{
			get
			{
				return _bcSymbology;
			}
			set
			{
				_bcSymbology = value;
				
				// Replacing the generator drops its earlier settings. GetBarCodeGenerator
				// reapplies the checksum and ratio, and resets the PDF417 fields to the new
				// generator's defaults.
				_bcGenerator = GetBarCodeGenerator( _bcSymbology );

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
				{
					((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
				}

				// Existing data is checked against the new symbology with the '#' markers removed,
				// for example "AB#0042#" is checked as "AB0042". Valid data is kept, but the
				// pattern is not rebuilt until PrepareDatas runs.
				if( !_bcGenerator.IsValidText( _strCodeData.Replace("#",String.Empty) ) )
				{
					// Invalid data clears every cached result, so Width becomes 0 and nothing
					// stale is drawn for the new symbology.
					_strCodeData = String.Empty;

					_fWidth = 0;

					_strDisplayText = String.Empty;

					_aBarCodeWidthPattern.Clear();

					_aBarCodeWidthPattern.TrimToSize();

					GC.Collect();
				}
			}
		}

		/// <summary>
		/// CodeData
		/// </summary>
		public string CodeData
		{
			get
			{
				return _strCodeData;
			}
			set
			{
				// Only the copy used for validation loses its '#' markers; the stored value keeps
				// them so the serial number can still be found.
				string strCodeData = value.Replace("#",String.Empty);

				if( _bcGenerator.IsValidText( strCodeData ) )
				{
					// Only the text is stored here; the display text, pattern and width stay as
					// they were until PrepareDatas is called.
					_strCodeData = value;
				}
				else
				{
					// A rejected value does not keep the previous data: everything is cleared, the
					// same as when a symbology change makes the data invalid.
					_strCodeData = String.Empty;

					_fWidth = 0;

					_strDisplayText = String.Empty;

					_aBarCodeWidthPattern.Clear();

					_aBarCodeWidthPattern.TrimToSize();

					GC.Collect();
				}
			}
		}

		/// <summary>
		/// CalcCheckSum
		/// </summary>
		public bool CalcCheckSum
		{
			get
			{
				return _bCalcCheckSum;
			}
			set
			{
				_bCalcCheckSum = value;

				_bcGenerator.CalcCheckSum = _bCalcCheckSum;
			}
		}

		/// <summary>
		/// WideNarrowRatio
		/// </summary>
		public float WideNarrowRatio
		{
			get
			{
				return _fWideNarrowRatio;
			}
			set
			{
				// The generator gets the value first, and the field takes whatever the generator
				// then reports, so any change the generator makes to the value is what gets kept.
				_bcGenerator.WideNarrowRatio = value;

				_fWideNarrowRatio = _bcGenerator.WideNarrowRatio;
			}
		}

		/// <summary>
		/// Module
		/// </summary>
		public float Module
		{
			get
			{
				return _fModule;
			}
			set
			{
				// Nothing is recalculated here; Module is multiplied in at draw and bound time.
				_fModule = value;
			}
		}
		
		/// <summary>
		/// Name
		/// </summary>
		public override string Name
		{
			get
			{
				return _bcGenerator.Name;
			}
		}

		/// <summary>
		/// DisplayText
		/// </summary>
		public string DisplayText
		{
			get
			{
				return _strDisplayText;
			}
		}
		
		/// <summary>
		/// Position
		/// </summary>
		public PointF Position
		{
			get
			{
				return _pfPosition;
			}
			set
			{
				_pfPosition = value;
			}
		} // Position

		/// <summary>
		/// X
		/// </summary>
		public float X
		{
			get
			{
				return _pfPosition.X;
			}
			set
			{
				_pfPosition.X = value;
			}
		} // X

		/// <summary>
		/// Y
		/// </summary>
		public float Y
		{
			get
			{
				return _pfPosition.Y;
			}
			set
			{
				_pfPosition.Y = value;
			}
		} // Y
		
		/// <summary>
		/// Width
		/// </summary>
		public float Width
		{
			get
			{
				return _fWidth;
			}
		} // Width

		/// <summary>
		/// Height
		/// </summary>
		public float Height
		{
			get
			{
				// For PDF417 the height is Module times the generator's row count and _fHeight is
				// ignored. For example, Module 2 with 10 rows gives 20.
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					// The setter below still writes _fHeight even for PDF417, where the getter
					// does not read it.
					return _fModule * ((BarCodeSet.PDF417Generator)_bcGenerator).Rows;
				}
				else
				{
					return _fHeight;
				}
			}
			set
			{
				_fHeight = value;
			}
		} // Height

		/// <summary>
		/// Size
		/// </summary>
		public SizeF Size
		{
			get
			{
				// The width is scaled by Module but the height is always _fHeight, even for
				// PDF417. The setter takes only the height, because the width follows from the
				// data.
				return new SizeF( _fWidth * _fModule , _fHeight );
			}
			set
			{
				_fHeight = value.Height;
			}
		}  // Size

		/// <summary>
		/// TextAlignment
		/// </summary>
		public TextAlignment TextAlignment
		{
			get
			{
				return _textAlignment;
			}
			set
			{
				_textAlignment = value;

				// The format is rebuilt now so Draw never has to build one.
				_stringFormat = GetStringFormat( _textAlignment ); 
			}
		}

		/// <summary>
		/// ShowText
		/// </summary>
		public bool ShowText
		{
			get
			{
				return _bShowText;
			}
			set
			{
				_bShowText = value;
			}

		}

		/// <summary>
		/// HasPadding
		/// </summary>
		public bool HasPadding
		{
			get
			{
				return _bHasPadding;
			}
			set
			{
				_bHasPadding = value;
			}
		}

		/// <summary>
		/// PaddingSetup
		/// </summary>
		public PaddingSetup PaddingSetup
		{
			get
			{
				return _rtPaddingSetup;
			}
			set
			{
				_rtPaddingSetup = value;
			}
		} // Padding
		
		/// <summary>
		/// HasSN
		/// </summary>
		public bool HasSN
		{
			get
			{
				return _bHasSN;
			} 
			set
			{
				_bHasSN = value;
			}
		}

		/// <summary>
		/// Length
		/// </summary>
		public int Length
		{
			get
			{
				return _nLen;
			}
			set
			{
				_nLen = value;
			}
		}

		#region Codabar properties implementing

		/// <summary>
		/// StartStopPair
		/// </summary>
		public CodabarStartStopPair StartStopPair
		{
			get
			{
				return _startStopPair;
			} 
			set
			{
				// The pair is always stored, and the generator only gets it when it is a Codabar
				// generator; otherwise the cast would fail.
				_startStopPair = value;

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
				{
					((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
				}
			}
		}

		#endregion

		/// <summary>
		/// HasFillColor
		/// </summary>
		public override bool HasFillColor
		{
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Center
		/// </summary>
		public override Point Center
		{
			get
			{
				// Based on the rounded bounding rectangle, which includes padding and rotation.
				// The result is cut to whole pixels.
				Size size = GetBound().Size;

				return new Point( (int)(_pfPosition.X + size.Width / 2),
					(int)(_pfPosition.Y + size.Height /2 ) );
			}
		} // Center

		#region PDF417 property implementing

		/// <summary>
		/// CompactionMode
		/// </summary>
		public PDF417CompactionMode CompactionMode
		{
			get
			{
				return _cmCompactionMode;
			}
			set
			{
				// Setting the same value returns early, so the generator is not touched.
				if( value == _cmCompactionMode )
				{
					return;
				}
				else
				{
					_cmCompactionMode = value;

					if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
					{
						((BarCodeSet.PDF417Generator)_bcGenerator).CompactionMode = _cmCompactionMode;
					}
				}
			}
		}

		/// <summary>
		/// TruncateSymbol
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

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).TruncateSymbol = _bTruncateSymbol;
				}
			}
		}

		/// <summary>
		/// ErrorCorrectionLevel
		/// </summary>
		public ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return _eclErrorCorrectionLevel;
			}
			set
			{
				_eclErrorCorrectionLevel = value;

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).ErrorCorrectionLevel = _eclErrorCorrectionLevel;
				}
			}
		}

		/// <summary>
		/// YToXRatio
		/// </summary>
		public virtual float YToXRatio
		{
			get
			{
				return _fYToXRatio;
			}
			set
			{
				// Values below 3 are raised to 3, for example 2.5 becomes 3.
				_fYToXRatio = Math.Max( value , 3f );

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).YToXRatio = _fYToXRatio;
				}
			}
		}

		/// <summary>
		/// Columns
		/// </summary>
		public int Columns
		{
			get
			{
				return _nColumns;
			}
			set
			{
				// For example, 0 becomes 1 and 45 becomes 30.
				_nColumns = Math.Min( Math.Max( 1 , value ) , 30 );

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).Columns = _nColumns;
				}
			}
		}

		/// <summary>
		/// Rows
		/// </summary>
		public int Rows
		{
			get
			{
				return _nRows;
			}
			set
			{
				// For example, 1 becomes 3 and 120 becomes 90.
				_nRows = Math.Min( Math.Max( 3 , value ) , 90 );

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).Rows = _nRows;
				}
			}
		}

		#endregion

		#endregion

		#region Drawing Methods

		/// <summary>
		/// GetBarCodeGenerator
		/// </summary>
		/// <param name="symbology"></param>
		/// <returns></returns>
		private BarCodeSet.BarCodeGeneratorBase GetBarCodeGenerator( BarCodeSet.BarCodeSymbology symbology )
		{
			// Each call returns a fresh generator. A symbology not listed here leaves it null, and
			// the null is returned without the checksum or ratio being set.
			BarCodeSet.BarCodeGeneratorBase barCodeGeneratorBase = null;

			switch( symbology )
			{
				case BarCodeSet.BarCodeSymbology.Code39:
					barCodeGeneratorBase = new BarCodeSet.Code39Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Industrial2of5:
					barCodeGeneratorBase = new BarCodeSet.Industrial2of5Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN13:
					barCodeGeneratorBase = new BarCodeSet.EAN13Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN8:
					barCodeGeneratorBase = new BarCodeSet.EAN8Generator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCA:
					barCodeGeneratorBase = new BarCodeSet.UPCAGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCE0:
					barCodeGeneratorBase = new BarCodeSet.UPCE0Generator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCE1:
					barCodeGeneratorBase = new BarCodeSet.UPCE1Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Codabar:
					barCodeGeneratorBase = new BarCodeSet.CodabarGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.Code128:
					barCodeGeneratorBase = new BarCodeSet.Code128Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN128:
					barCodeGeneratorBase = new BarCodeSet.EAN128Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code11:
					barCodeGeneratorBase = new BarCodeSet.Code11Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code93:
					barCodeGeneratorBase = new BarCodeSet.Code93Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code93Extended:
					barCodeGeneratorBase = new BarCodeSet.Code93ExtendedGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.PostNet:
					barCodeGeneratorBase = new BarCodeSet.PostNetGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.Matrix2of5:
					barCodeGeneratorBase = new BarCodeSet.Matrix2of5Generator();
					break;
				case BarCodeSet.BarCodeSymbology.MSI:
					barCodeGeneratorBase = new BarCodeSet.CodeMSIGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.PDF417:
					barCodeGeneratorBase = new BarCodeSet.PDF417Generator();
					
					// Creating a PDF417 generator overwrites the local PDF417 fields with its
					// defaults. Callers that need to keep their settings must save them first and
					// apply them again afterwards, as OnReload and Copy do.
					BarCodeSet.PDF417Generator pdf417Generator = (BarCodeSet.PDF417Generator)barCodeGeneratorBase;

					_bTruncateSymbol = pdf417Generator.TruncateSymbol;
					_cmCompactionMode = pdf417Generator.CompactionMode;
					_eclErrorCorrectionLevel = pdf417Generator.ErrorCorrectionLevel;
					_nColumns = pdf417Generator.Columns;
					_nRows = pdf417Generator.Rows;
					_fYToXRatio = pdf417Generator.YToXRatio;

					break;
			}

			if( barCodeGeneratorBase != null )
			{
				// Each new generator gets the current checksum flag and ratio, so these survive a
				// change of symbology.
				barCodeGeneratorBase.CalcCheckSum = _bCalcCheckSum;

				barCodeGeneratorBase.WideNarrowRatio = _fWideNarrowRatio;
			}

			return barCodeGeneratorBase;
		}

		/// <summary>
		/// GetStringFormat
		/// </summary>
		/// <param name="alignment"></param>
		/// <returns></returns>
		private StringFormat GetStringFormat( TextAlignment alignment )
		{
			StringFormat stringFormat = new StringFormat();

			// NoWrap keeps the human-readable text on one line under the bars.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;

			switch( alignment )
			{
				case TextAlignment.Left:
					stringFormat.Alignment = StringAlignment.Near;
					break;
				case TextAlignment.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case TextAlignment.Right:
					stringFormat.Alignment = StringAlignment.Far;
					break;
				// Justify is drawn centered here; the generator's DrawBarCodeText also gets the
				// alignment value itself.
				case TextAlignment.Justify:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				default:
					stringFormat.Alignment = StringAlignment.Near;
					break;
			}

			return stringFormat;
		}
		
		/// <summary>
		/// PrepareDatas
		/// </summary>
		/// <returns></returns>
		public bool PrepareDatas()
		{
			// Returns false and leaves the earlier cached pattern and width untouched when there
			// is no data.
			if( _strCodeData == String.Empty )
			{
				return false;
			}

			string strCodeData = _strCodeData;
			// Without serial-number mode the '#' characters are passed to the generator as data.
			if( _bHasSN )
			{
				strCodeData = strCodeData.Replace( "#" , String.Empty );
			}

			_strDisplayText = _bcGenerator.MakeDisplayText( strCodeData );
			// The pattern must exist before the width, because the width is measured from it.
			_aBarCodeWidthPattern = _bcGenerator.MakeBarCodePattern( strCodeData );
			_fWidth = _bcGenerator.CalcBarCodeWidth( _aBarCodeWidthPattern );
			
			// The display text, pattern and width have already been replaced, even when false is
			// returned.
			if( _aBarCodeWidthPattern.Count == 0 || _fWidth <= 0 )
			{
				return false;
			}
			
			// Without text the generator's spacing width is taken off. For example, width 100 with
			// spacing 10 becomes 90.
			if( !_bShowText )
			{
				_fWidth -= _bcGenerator.GetSpacingWidth();
			}
			
			return true;
		}
		
		/// <summary>
		/// GetCurrentMatrix
		/// </summary>
		/// <returns></returns>
		private Matrix GetCurrentMatrix()
		{
			Matrix matrix = new Matrix();
			
			// An angle of 0 leaves an identity matrix.
			if( Angle != 0 )
			{
				// For 90, 180 and 270 degrees, a shift by the bound's width, height or both is
				// added to the rotation about Position. Any other non-zero angle gets the rotation
				// alone.
				Size pfs = GetBound().Size;
				if(Angle==90)
					matrix.Translate(pfs.Width,0f);

				if(Angle==180)
					matrix.Translate(pfs.Width,pfs.Height);

				if(Angle==270)
					matrix.Translate(0f,pfs.Height);
				matrix.RotateAt( Angle , _pfPosition);
			}

			return matrix;
		}

		/// <summary>
		/// Draw
		/// </summary>
		/// <param name="g"></param>
		public override void Draw( Rectangle Rect , Graphics g )
		{
			// Returns early while the generator is null, for example after loading and before
			// OnReload.
			if( _bcGenerator == null )
			{
				return;
			}

			// Saving the state keeps the rotation and smoothing changes out of later drawing on
			// the same Graphics.
			GraphicsState gStart = g.Save();
			g.MultiplyTransform( GetCurrentMatrix() );

			SmoothingMode smooth = g.SmoothingMode;

			// Anti-aliasing is off while the background and bars are drawn, and is switched back
			// afterwards.
			g.SmoothingMode = SmoothingMode.None;

			DrawBackGround( g );
			
			// By default the bars start 1 unit inside the white background, which is 2 units wider
			// than the bars. Padding replaces this with the Left and Top padding.
			PointF pf = new PointF( _pfPosition.X + 1 , _pfPosition.Y + 1 );

			if( _bHasPadding )
			{
				pf.X = _pfPosition.X + _rtPaddingSetup.Left;
				pf.Y = _pfPosition.Y + _rtPaddingSetup.Top;
			}

			if( !_bShowText ) 
			{
				_bcGenerator.DrawBarCode( g , 
					new RectangleF( pf , Size ) , 
					_aBarCodeWidthPattern , 
					_fModule , 
					_bShowText );

				g.SmoothingMode = smooth;
			}
			else
			{
				// The bar rectangle is 11 units shorter so the text line drawn by DrawBarCodeText
				// fits below it.
				RectangleF rect =  new RectangleF( pf , Size );
				rect.Height -= 11;
				_bcGenerator.DrawBarCode( g , 
					rect, 
					_aBarCodeWidthPattern , 
					_fModule , 
					_bShowText );

				g.SmoothingMode = smooth;

				DrawBarCodeText( g );
			}

			g.SmoothingMode = smooth;

			g.Restore( gStart );

			// The knobs are drawn after Restore, so they are in unrotated canvas coordinates
			// around the bound.
			if( IsSelected )
			{
				ShowSelectedPoint( g );
			}
		} // Draw

		/// <summary>
		/// DrawBarCodeText
		/// </summary>
		/// <param name="g"></param>
		private void DrawBarCodeText( Graphics g )
		{
			Font font = null;
			// The font is size 8 when Module is at least 1 and size 5 for smaller modules.
			if( _fModule >= 1 )
			{
				font = new Font( "黑体",8 );
			}
			else
			{
				font = new Font( "黑体",5 );
			}

			// Uses the same origin as Draw, so the text lines up with the bars.
			PointF pf = new PointF( _pfPosition.X + 1 , _pfPosition.Y + 1 );

			if( _bHasPadding )
			{
				pf.X = _pfPosition.X + _rtPaddingSetup.Left;
				pf.Y = _pfPosition.Y + _rtPaddingSetup.Top;
			}

			// The text rectangle starts 10 units above the bottom of _fHeight, just below the bars
			// that end 11 units above it. Its width is the unscaled _fWidth.
			RectangleF rect = new RectangleF( pf.X , pf.Y + _fHeight - 10 , 
				_fWidth , font.Height );

			_bcGenerator.DrawBarCodeText( g , 
				_strDisplayText , 
				font , 
				rect , 
				_stringFormat ,
				_textAlignment , 
				_fModule );
		}

		/// <summary>
		/// DrawBackGround
		/// </summary>
		/// <param name="g"></param>
		private void DrawBackGround( Graphics g )
		{
			// The 2 extra units give a 1-unit margin on each side of the bars. With padding, Left
			// and Right replace that margin.
			float fWidth = _fWidth * _fModule + 2;
			
			if( _bHasPadding )
			{
				fWidth = _fWidth * _fModule + _rtPaddingSetup.Left + _rtPaddingSetup.Right;
			}

			float fHeight = _fHeight + 2;

			if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
			{
				// For PDF417, the 2-unit margin is taken back out when padding is added. For
				// example, Module 2, 10 rows and padding 5/5 give 22 + 10 - 2 = 30.
				fHeight = _fModule * ((BarCodeSet.PDF417Generator)_bcGenerator).Rows + 2;

				if( _bHasPadding )
				{
					fHeight += _rtPaddingSetup.Top + _rtPaddingSetup.Bottom - 2;
				}
			}
			else
			{
				if( _bHasPadding )
				{
					fHeight = _fHeight + _rtPaddingSetup.Top + _rtPaddingSetup.Bottom;
				}
			}

			// With text shown and Module above 1, spacing times (Module - 1) is removed. For
			// example, spacing 10 and Module 3 remove 20.
			if( _bShowText && _fModule > 1 )
			{
				fWidth -= (_bcGenerator.GetSpacingWidth()) * (_fModule-1); 
			}

			RectangleF rectBackGround = new RectangleF( _pfPosition.X , 
				_pfPosition.Y , fWidth , fHeight );

			g.FillRectangle( Brushes.White , rectBackGround );
		} // DrawBackGround

		#endregion

		#region Methods

		/// <summary>
		/// IsValidText
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public bool IsValidText( string text )
		{
			// Checks the text exactly as given; '#' markers are not removed here.
			return _bcGenerator.IsValidText( text );
		}

		/// <summary>
		/// get the sn string
		/// </summary>
		/// <returns></returns>
		public string GetSNString()
		{
			// Reads from the stored code data, '#' markers included.
			return GetSNString( _strCodeData );
		}

		/// <summary>
		/// return the sn string
		/// </summary>
		/// <returns></returns>
		public string GetSNString( string str )
		{
			// The serial number is the text between the first two '#' characters, for example
			// "AB#0042#" gives "0042". If there is no second '#', there is no serial number and
			// an empty string is returned.
			if( !_bHasSN )
			{
				return String.Empty;
			}
			else
			{
				// When there is no '#', IndexOf returns -1, so the search starts at 0. A string
				// like "0042" then finds no closing '#' and returns empty.
				int nBegin = str.IndexOf("#")+1;
				
				int nEnd = str.IndexOf( "#", nBegin );

				// Adjacent markers such as "AB##" give nBegin 3 and nEnd 3, so an empty serial
				// number comes back.
				return nEnd < 0 ? String.Empty : str.Substring( nBegin , nEnd-nBegin );
			}
		}

		/// <summary>
		/// return the sn position
		/// </summary>
		/// <returns></returns>
		private int GetSNPosition()
		{
			// The index just after the first '#', or 0 when there is none. IncreaseSN adds this to
			// a serial-number index to get an index in _strCodeData.
			return	_strCodeData.IndexOf( "#" ) + 1;
		}

		/// <summary>
		/// IncreaseSN
		/// </summary>
		public void IncreaseSN()
		{
			if( !_bHasSN )
			{
				return;
			}
			else
			{
				// Only used for the Code128/EAN128 rule below, where a backslash and one of these
				// characters are skipped together.
				string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWabcd";

				// Index math: nBegin + nLen - 1 is serial-number character nLen-1 inside the code
				// data. For "AB#0042#", nBegin is 3 and nLen 4 points at index 6, the '2'.
				int nBegin = GetSNPosition();

				string strCodeData = _strCodeData;
				
				string strSN = GetSNString( _strCodeData );

				// An empty serial number skips the loop, and only PrepareDatas runs.
				int nLen = strSN.Length;

				bool bChanged = false;

				bool bHasWord = false;

				bool bOutOfRange = false;

				// Walks from the last character leftwards like a counter with carry. For example,
				// "0099" becomes "0100" and "AZ" becomes "BA".
				while( nLen > 0 )
				{
					// The serial number is read again from the working copy each pass, so a reset
					// to 0 or 'A' made on an earlier pass is already there.
					strSN = GetSNString( strCodeData );

					if( _bcSymbology == BarCodeSet.BarCodeSymbology.Code128 || 
						_bcSymbology == BarCodeSet.BarCodeSymbology.EAN128 )
					{
						// For Code128 and EAN128, a character from the set above that follows a
						// backslash is stepped over together with the backslash and never changed.
						if( chars.IndexOf( strSN[nLen-1] ) != -1 && nLen >= 2 )
						{
							if( strSN[nLen-2] == '\\' )
							{
								nLen = nLen -2;
								
								continue;
							}
						}
					}

					if( Char.IsDigit( strSN[nLen-1] ) )
					{
						bHasWord = true;

						int nSN = Convert.ToInt32( strSN[nLen-1].ToString() );

						// Digits 0 to 8 go up by one and the walk stops. A 9 becomes 0 and carries
						// one place left.
						if( nSN <= 8 )
						{
							nSN++;

							strCodeData = strCodeData.Remove( nBegin + nLen - 1 , 1 );
							strCodeData = strCodeData.Insert( nBegin + nLen - 1 , nSN.ToString() );

							bChanged = true;
						}
						else
						{
							strCodeData = strCodeData.Remove( nBegin + nLen - 1 , 1 );
							strCodeData = strCodeData.Insert( nBegin + nLen - 1 , "0" );

							bOutOfRange = true;
						}
					}
					else if( Char.IsLetter( strSN[nLen-1] ) )
					{
						bHasWord = true;

						char ch = strSN[nLen-1];

						// Letters up to 'Y' go up by one code point. 'Z' and any letter above 'Y',
						// lowercase included, wrap to 'A' and carry.
						if( ch <= 'Y' )
						{
							ch = Convert.ToChar( Convert.ToInt32( ch ) + 1 );

							strCodeData = strCodeData.Remove( nBegin + nLen - 1 , 1 );
							strCodeData = strCodeData.Insert( nBegin + nLen - 1 , ch.ToString() );

							bChanged = true;
						}
						else
						{
							strCodeData = strCodeData.Remove( nBegin + nLen - 1 , 1 );
							strCodeData = strCodeData.Insert( nBegin + nLen - 1 , "A" );

							bOutOfRange = true;
						}	
					}

					// The first position that goes up without wrapping ends the walk, and the
					// working copy is stored.
					if( bChanged )
					{
						_strCodeData = strCodeData;

						break;
					}

					// A carry out of the leftmost character stores the wrapped value, so "99"
					// becomes "00".
					if( bOutOfRange && nLen == 1 )
					{
						_strCodeData = strCodeData;

						break;
					}

					nLen--;

					// Positions that are not digits or letters are passed over. If the walk ends
					// having seen a digit or letter, nLen restarts at the full length; otherwise
					// the loop stops.
					if( nLen <= 0 && bHasWord )
					{
						nLen = strSN.Length;
					}
					else if( nLen <= 0 )
					{
						break;
					}
				} // while
				
				// Rebuilds the display text and pattern from the new value so the next Draw shows
				// it. This also runs when nothing changed.
				PrepareDatas();
			}

		}

		/// <summary>
		/// Copy
		/// </summary>
		/// <returns></returns>
		public override GBase Copy()
		{
			// The constructor first builds a Code39 generator, which is then replaced. The cached
			// pattern starts empty and is rebuilt by PrepareDatas below.
			BarCode barCode = new BarCode();

			barCode._aBarCodeWidthPattern = new ArrayList();
			barCode._bCalcCheckSum = _bCalcCheckSum;
			barCode._bcGenerator = null;
			barCode._bcSymbology = _bcSymbology;
			barCode._bHasSN = _bHasSN;
			barCode._bShowText = _bShowText;
			barCode._fHeight = _fHeight;
			barCode._fModule = _fModule;
			barCode._fWideNarrowRatio = _fWideNarrowRatio;
			barCode._nLen = _nLen;
			barCode._pfPosition = _pfPosition;
			barCode._fAngle = _fAngle;
			barCode._strCodeData = _strCodeData;
			barCode._textAlignment = _textAlignment;
			barCode._bHasPadding = _bHasPadding;
			barCode._rtPaddingSetup = _rtPaddingSetup;
			barCode._startStopPair = _startStopPair;

			// The generator is made by the copy itself, so its PDF417 fields are reset to
			// generator defaults on the copy, not on the source.
			barCode._bcGenerator = barCode.GetBarCodeGenerator( _bcSymbology );

			if( _bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
			{
				((BarCodeSet.CodabarGenerator)barCode._bcGenerator).StartStopPair = _startStopPair;
			}
			else if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
			{
				// The PDF417 settings go through the property setters after the generator exists,
				// so they reach the generator and their clamps apply. For other symbologies the
				// copy keeps the constructor's PDF417 defaults.
				barCode.TruncateSymbol = _bTruncateSymbol;
				barCode.CompactionMode = _cmCompactionMode;
				barCode.ErrorCorrectionLevel = _eclErrorCorrectionLevel;
				barCode.Rows = _nRows;
				barCode.Columns = _nColumns;
				barCode.YToXRatio = _fYToXRatio;
			}

			// Rebuilds the display text, pattern and width from the copied data and settings.
			barCode.PrepareDatas();
			
			barCode._stringFormat = barCode.GetStringFormat( _textAlignment );

			return barCode;
		} // Copy

		/// <summary>
		/// GetRgn
		/// </summary>
		/// <returns></returns>
		public override Region GetRgn()
		{
			// The region is the rounded bound, so its size follows rotation and padding.
			Rectangle rect = GetBound();
			if( _bSelected )
			{
				// When selected, the region grows 10 units on each side. The knobs sit 4 units
				// outside the bound with a radius of 3, so they reach 7 units out and stay inside
				// the region.
				rect.Inflate( 10 , 10 );
			}

			return new Region( rect );
		}

		/// <summary>
		/// ShowSelectedPoint
		/// </summary>
		/// <param name="g"></param>
		private void ShowSelectedPoint( Graphics g )
		{
			// Uses the rounded bound from Position, without the rotation matrix, so the knobs
			// frame the area that GetBound reports.
			SizeF size = (SizeF)(GetBound().Size);

			PointF point = _pfPosition;

			float fKnobSize = 1;

			RectangleF rect = RectangleF.Empty;

			Pen pen = new Pen( Brushes.Black , fKnobSize );

			// left-top
			point = _pfPosition;
			// Each knob is a 6x6 circle centered 4 units outside an edge or corner; inflating a
			// zero-size rectangle by 3 gives that square.
			point.X -= fKnobSize * 4;
			point.Y -= fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// center-top
			point = _pfPosition;
			point.X += size.Width / 2;
			point.Y -= fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// right-top
			point = _pfPosition;
			point.X += size.Width + fKnobSize * 4;
			point.Y -= fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );


			// left-center
			point = _pfPosition;
			point.X -= fKnobSize * 4;
			point.Y += size.Height / 2;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// left-bottom
			point = _pfPosition;
			point.X -= fKnobSize * 4;
			point.Y += size.Height + fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// center-bottom
			point = _pfPosition;
			point.X += size.Width / 2;
			point.Y += size.Height + fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// right-bottom
			point = _pfPosition;
			point.X += size.Width + fKnobSize * 4;
			point.Y += size.Height + fKnobSize * 4;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );

			// right-center
			point = _pfPosition;
			point.X += size.Width + fKnobSize * 4;
			point.Y += size.Height / 2;
			rect = new RectangleF( point , new SizeF( 0 , 0 ) );

			rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

			g.FillEllipse( Brushes.White , rect );
			g.DrawEllipse( pen , rect );
		} // ShowSelectedPoint

		/// <summary>
		/// HitTest
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public override int HitTest( Point point )
		{
			// Returns -1 outside the region and 0 inside it but off every knob. Knobs return 1
			// top-left, 2 top-right, 3 bottom-right, 4 bottom-left, 5 top-center, 6 right-center,
			// 7 bottom-center and 8 left-center.
			if( PointInRgn( GetRgn() , point ) )
			{
				PointF pf = _pfPosition;

				SizeF size = (SizeF)(GetBound().Size);

				float fKnobSize = 1;

				RectangleF rect = RectangleF.Empty;

				// center-top
				if( ( Angle == 0 ) ||  (Angle == 180 )  )
				{
					pf = _pfPosition;
					pf.X += size.Width / 2;
					pf.Y -= fKnobSize * 4;
					rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

					// The top and bottom center knobs get an 8x8 hit box, one unit larger on each
					// side than the 6x6 knob drawn.
					rect.Inflate( fKnobSize * 4 , fKnobSize * 4 );

					if( rect.Contains( point ) )
					{
						return 5;
					}

					// center-bottom
					pf = _pfPosition;
					pf.X += size.Width / 2;
					pf.Y += size.Height + fKnobSize * 4;
					rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

					rect.Inflate( fKnobSize * 4 , fKnobSize * 4 );

					if( rect.Contains( point ) )
					{
						return 7;
					}
				}
				else
				{
					// left-center
					pf = _pfPosition;
					pf.X -= fKnobSize * 4;
					pf.Y += size.Height / 2;
					rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

					rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

					if( rect.Contains( point ) )
					{
						return 8;
					}

					// right-center
					pf = _pfPosition;
					pf.X += size.Width + fKnobSize * 4;
					pf.Y += size.Height / 2;
					rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

					rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

					if( rect.Contains( point ) )
					{
						return 6;
					}
				}

				// left-top
				pf = _pfPosition;
				// The corners are tested after the edge knobs, so the edge knobs win where the
				// boxes overlap.
				pf.X -= fKnobSize * 4;
				pf.Y -= fKnobSize * 4;
				rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

				rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

				if( rect.Contains( point ) )
				{
					return 1;
				}
					
				// right-top
				pf = _pfPosition;
				pf.X += size.Width + fKnobSize * 4;
				pf.Y -= fKnobSize * 4;
				rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

				rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

				if( rect.Contains( point ) )
				{
					return 2;
				}

				// left-bottom
				pf = _pfPosition;
				pf.X -= fKnobSize * 4;
				pf.Y += size.Height + fKnobSize * 4;
				rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

				rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

				if( rect.Contains( point ) )
				{
					return 4;
				}

				// right-bottom
				pf = _pfPosition;
				pf.X += size.Width + fKnobSize * 4;
				pf.Y += size.Height + fKnobSize * 4;
				rect = new RectangleF( pf , new SizeF( 0 , 0 ) );

				rect.Inflate( fKnobSize * 3 , fKnobSize * 3 );

				if( rect.Contains( point ) )
				{
					return 3;
				}

				return 0;
			}
			else
			{
				return -1;
			}
		} // HitTest

		/// <summary>
		/// PtInRgn
		/// </summary>
		/// <param name="point"></param>
		/// <param name="nFlags"></param>
		/// <returns></returns>
		public override bool PtInRgn( Point point , int nFlags )
		{
			// nFlags is ignored; the test is the same as the region part of HitTest.
			return PointInRgn( GetRgn() , point );
		}
		
		/// <summary>
		/// DrawDragging
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void DrawDragging( Graphics g , Point ptTopLeft , int cx , int cy )
		{
			// The outline is the bound moved by the drag origin plus the offset so far, then
			// scaled by _fZoom into screen pixels.
			RectangleF rect = GetBound();

			rect.Offset( ptTopLeft.X + cx , ptTopLeft.Y + cy );

			if( _fZoom != 1 )
			{
				rect.X *= _fZoom;
				rect.Y *= _fZoom;
				rect.Width *= _fZoom;
				rect.Height *= _fZoom;
			}

			PointF[] p = new PointF[4];

			p[0].X = rect.Left;
			p[0].Y = rect.Top;

			p[1].X = rect.Right;
			p[1].Y = rect.Top;

			p[2].X = rect.Right;
			p[2].Y = rect.Bottom;

			p[3].X = rect.Left;
			p[3].Y = rect.Bottom;

			// The outline is drawn with a dotted GDI pen in R2_NOTXORPEN mode, where drawing the
			// same lines a second time restores the pixels under them.
			IntPtr hdc = g.GetHdc();

			IntPtr hPen = WndAPI.CreatePen( (int)PenStyles.PS_DOT , 1 , WndAPI.RGB( 0 , 0 , 0 ) );
			IntPtr hOldPen = IntPtr.Zero;

			int nROP2 = WndAPI.SetROP2( hdc, (int)DrawModes.R2_NOTXORPEN );

			int nBack = WndAPI.SetBkMode( hdc , (int)BackgroundModes.TRANSPARENT );

			hOldPen = WndAPI.SelectObject( hdc , hPen );

			WndAPI.MoveToEx( hdc , (int)p[0].X , (int)p[0].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[1].X , (int)p[1].Y );
			WndAPI.MoveToEx( hdc , (int)p[1].X , (int)p[1].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[2].X , (int)p[2].Y );
			WndAPI.MoveToEx( hdc , (int)p[2].X , (int)p[2].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[3].X , (int)p[3].Y );
			WndAPI.MoveToEx( hdc , (int)p[3].X , (int)p[3].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[0].X , (int)p[0].Y );

			// When _bFirstMove is set the outline is drawn twice, so it cancels out, and the flag
			// is cleared. EndDrag and EndSize set it again.
			if( _bFirstMove )
			{
				WndAPI.MoveToEx( hdc , (int)p[0].X , (int)p[0].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[1].X , (int)p[1].Y );
				WndAPI.MoveToEx( hdc , (int)p[1].X , (int)p[1].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[2].X , (int)p[2].Y );
				WndAPI.MoveToEx( hdc , (int)p[2].X , (int)p[2].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[3].X , (int)p[3].Y );
				WndAPI.MoveToEx( hdc , (int)p[3].X , (int)p[3].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[0].X , (int)p[0].Y );

				_bFirstMove = false;
			}

			// The DC's mode, background and old pen are restored before ReleaseHdc, and the pen is
			// deleted only after it has been deselected.
			WndAPI.SetROP2( hdc , nROP2 );
			WndAPI.SetBkMode( hdc , nBack );
			WndAPI.SelectObject( hdc , hOldPen );
			g.ReleaseHdc( hdc );
			WndAPI.DeleteObject( hPen );

			GC.Collect();
		} // DrawDragging

		/// <summary>
		/// EndDrag
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		public override void EndDrag( int cx , int cy )
		{
			// Makes the drag permanent by moving Position; the size is unchanged.
			_pfPosition.X += cx;
			_pfPosition.Y += cy;

			_bFirstMove = true;
		}

		/// <summary>
		/// DrawSizing
		/// </summary>
		/// <param name="g"></param>
		/// <param name="ptTopLeft"></param>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		public override void DrawSizing( Graphics g , Point ptTopLeft , int cx , int cy , int nHitTest )
		{
			// Unlike DrawDragging, the bound is moved only by the origin; cx and cy move just the
			// one edge chosen below.
			RectangleF rect = GetBound();

			rect.Offset( ptTopLeft.X , ptTopLeft.Y );
			
			PointF[] p = new PointF[4];

			p[0].X = rect.Left;
			p[0].Y = rect.Top;

			p[1].X = rect.Right;
			p[1].Y = rect.Top;

			p[2].X = rect.Right;
			p[2].Y = rect.Bottom;

			p[3].X = rect.Left;
			p[3].Y = rect.Bottom;

			// Knobs are mapped to edges by angle: 5, or corners 1 and 2 at 0/180, move the top.
			// Later branches move the right, bottom and left edges. Any other knob returns without
			// drawing.
			if( nHitTest == 5 || ( ( nHitTest == 1 || nHitTest == 2 ) && ( Angle == 0 || Angle == 180 ) ) )
			{
				p[0].Y = rect.Top + cy;
				p[1].Y = rect.Top + cy;

				// The outline is kept at least 16 units tall or wide. For example, height 60 with
				// cy 50 leaves 10, so the top is placed at bottom - 16.
				if( rect.Height - cy < 16 )
				{
					p[0].Y = rect.Bottom - 16;
					p[1].Y = rect.Bottom - 16;
				}
			}
			else if( nHitTest == 6 || ( ( nHitTest == 3 || nHitTest == 2 ) && ( Angle == 90 || Angle == 270 ) ) )
			{
				p[1].X = rect.Right + cx;
				p[2].X = rect.Right + cx;

				if( rect.Width + cx < 16 )
				{
					p[1].X = rect.Left + 16;
					p[2].X = rect.Left + 16;
				}
			}
			else if( nHitTest == 7 || ( ( nHitTest == 3 || nHitTest == 4 ) && ( Angle == 0 || Angle == 180 ) ) )
			{
				p[2].Y = rect.Bottom + cy;
				p[3].Y = rect.Bottom + cy;

				if( rect.Height + cy < 16 )
				{
					p[2].Y = rect.Top + 16;
					p[3].Y = rect.Top + 16;
				}
			}
			else if( nHitTest == 8 || ( ( nHitTest == 1 || nHitTest == 4 ) && ( Angle == 90 || Angle == 270 ) ) )
			{
				p[0].X = rect.Left + cx;
				p[3].X = rect.Left + cx;

				if( rect.Width - cx < 16 )
				{
					p[0].X = rect.Right - 16;
					p[3].X = rect.Right - 16;
				}
			}
			else
			{
				return;
			}

			// The zoom is applied after the minimum-size limit, so the 16-unit limit is in
			// unzoomed units.
			for( int i = 0 ; i < p.Length ; i++ )
			{
				p[i].X *= _fZoom;
				p[i].Y *= _fZoom;
			}

			IntPtr hdc = g.GetHdc();

			IntPtr hPen = WndAPI.CreatePen( (int)PenStyles.PS_DOT , 1 , WndAPI.RGB( 0 , 0 , 0 ) );
			IntPtr hOldPen = IntPtr.Zero;

			int nROP2 = WndAPI.SetROP2( hdc, (int)DrawModes.R2_NOTXORPEN );

			int nBack = WndAPI.SetBkMode( hdc , (int)BackgroundModes.TRANSPARENT );

			hOldPen = WndAPI.SelectObject( hdc , hPen );

			WndAPI.MoveToEx( hdc , (int)p[0].X , (int)p[0].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[1].X , (int)p[1].Y );
			WndAPI.MoveToEx( hdc , (int)p[1].X , (int)p[1].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[2].X , (int)p[2].Y );
			WndAPI.MoveToEx( hdc , (int)p[2].X , (int)p[2].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[3].X , (int)p[3].Y );
			WndAPI.MoveToEx( hdc , (int)p[3].X , (int)p[3].Y , 0 );
			WndAPI.LineTo( hdc , (int)p[0].X , (int)p[0].Y );

			if( _bFirstMove )
			{
				WndAPI.MoveToEx( hdc , (int)p[0].X , (int)p[0].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[1].X , (int)p[1].Y );
				WndAPI.MoveToEx( hdc , (int)p[1].X , (int)p[1].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[2].X , (int)p[2].Y );
				WndAPI.MoveToEx( hdc , (int)p[2].X , (int)p[2].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[3].X , (int)p[3].Y );
				WndAPI.MoveToEx( hdc , (int)p[3].X , (int)p[3].Y , 0 );
				WndAPI.LineTo( hdc , (int)p[0].X , (int)p[0].Y );

				_bFirstMove = false;
			}

			WndAPI.SetROP2( hdc , nROP2 );
			WndAPI.SetBkMode( hdc , nBack );
			WndAPI.SelectObject( hdc , hOldPen );
			g.ReleaseHdc( hdc );
			WndAPI.DeleteObject( hPen );

			GC.Collect();
		} // DrawSizing

		/// <summary>
		/// EndSize
		/// </summary>
		/// <param name="cx"></param>
		/// <param name="cy"></param>
		/// <param name="nHitTest"></param>
		public override void EndSize( int cx , int cy , int nHitTest , Keys key )
		{
			// Uses the same knob-to-edge mapping as DrawSizing, but only _fHeight and Position
			// change. At 90/270 degrees the height runs across, so cx resizes it.
			if( nHitTest == 5 || ( ( nHitTest == 1 || nHitTest == 2 ) && ( Angle == 0 || Angle == 180 ) ) )
			{
				// Dragging the top or left edge moves Position so the other edge stays put. For
				// example, height 60 with cy 50 moves Y by 44 and sets the height to 16.
				if(_fHeight-cy<16)
				{
					_pfPosition.Y +=(_fHeight-16);
					Height = 16;
				}
				else
				{
					_pfPosition.Y += cy;
					Height -= cy;
				}
			}
			else if( nHitTest == 6 || ( ( nHitTest == 3 || nHitTest == 2 ) && ( Angle == 90 || Angle == 270 ) ) )
			{
				if(_fHeight+cx<16)
				{
					Height = 16;
				}
				else
				{
					Height += cx;
				}
			}
			else if( nHitTest == 7 || ( ( nHitTest == 3 || nHitTest == 4 ) && ( Angle == 0 || Angle == 180 ) ) )
			{
				if(_fHeight+cy<16)
				{
					Height = 16;
				}
				else
				{
					Height += cy;
				}
			}
			else if( nHitTest == 8 || ( ( nHitTest == 1 || nHitTest == 4 ) && ( Angle == 90 || Angle == 270 ) ) )
			{
				if(_fHeight-cx<16)
				{
					_pfPosition.X +=(_fHeight-16);
					Height = 16;
				}
				else
				{
					_pfPosition.X += cx;
					Height -= cx;
				}
			}

			// The new height is capped at 60. Height is read through its getter, which for PDF417
			// returns Module times rows.
			Height = Math.Min( Height , 60 );
			_bFirstMove = true;
		} // EndSize
		/// <summary>
		/// GetBound
		/// </summary>
		/// <returns></returns>
		public override Rectangle GetBound()
		{
			RectangleF rect = RectangleF.Empty;
			
			// The spacing width is kept out of the Module scaling. For example, _fWidth 100,
			// spacing 10 and Module 2 give 90*2 + 10 = 190.
			float fSpace = _bcGenerator.GetSpacingWidth();

			float fWidth = _fWidth;

			if( fSpace != 0 )
			{
				fWidth -= fSpace;
			}

			if( Angle == 0 || Angle == 180 )
			{
				rect = new RectangleF( _pfPosition.X , _pfPosition.Y , 
					fWidth * _fModule + fSpace , _fHeight );

				// For PDF417 the height is Module times rows, not _fHeight, the same as the Height
				// getter.
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					BarCodeSet.PDF417Generator pdf417Generator = (BarCodeSet.PDF417Generator)_bcGenerator;
					rect.Height = _fModule * pdf417Generator.Rows;
				}

				// Top and Bottom padding are added even without HasPadding; Left and Right padding
				// only with it.
				rect.Height += _rtPaddingSetup.Top + _rtPaddingSetup.Bottom;

				if( _bHasPadding )
				{
					rect.Width += _rtPaddingSetup.Left + _rtPaddingSetup.Right;
				}
			}
			else if( Angle == 90 || Angle == 270 )
			{ 
				// At 90 and 270 degrees, width and height swap, and the padding terms swap with
				// them. Any other angle leaves an empty rectangle.
				rect = new RectangleF( _pfPosition.X , _pfPosition.Y , 
					_fHeight , fWidth * _fModule + fSpace );

				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					BarCodeSet.PDF417Generator pdf417Generator = (BarCodeSet.PDF417Generator)_bcGenerator;
					rect.Width = _fModule * (pdf417Generator.Rows);
				}

				rect.Width += _rtPaddingSetup.Top + _rtPaddingSetup.Bottom;

				if( _bHasPadding )
				{
					rect.Height += _rtPaddingSetup.Left + _rtPaddingSetup.Right;
				}
			}
			
			// Rounded to whole pixels; hit testing, knobs and Center all use this rounded result.
			return Rectangle.Round(rect);
		}

		/// <summary>
		/// OnReload
		/// </summary>
		public override void OnReload()
		{
			// 第一步
			bool bTruncateSymbol = _bTruncateSymbol;
			// Rebuilds the state that is not serialized after loading. The PDF417 fields are saved
			// here because GetBarCodeGenerator overwrites them with generator defaults, and they
			// are then written back into both the fields and the generator, bypassing the setters'
			// clamps.
			PDF417CompactionMode cmCompactionMode = _cmCompactionMode;
			ErrorCorrectionLevel eclErrorCorrectionLevel = _eclErrorCorrectionLevel;
			int nColumns = _nColumns;
			int nRows = _nRows;
			float fYToXRatio = _fYToXRatio;

			_bcGenerator = GetBarCodeGenerator( _bcSymbology );

			
			if( _bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
			{
				((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
			}
			else if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
			{
				BarCodeSet.PDF417Generator pdf417Generator = (BarCodeSet.PDF417Generator)_bcGenerator;

				pdf417Generator.TruncateSymbol = _bTruncateSymbol = bTruncateSymbol;
				pdf417Generator.CompactionMode = _cmCompactionMode = cmCompactionMode;
				pdf417Generator.ErrorCorrectionLevel = _eclErrorCorrectionLevel = eclErrorCorrectionLevel;
				pdf417Generator.Columns = _nColumns = nColumns;
				pdf417Generator.Rows = _nRows = nRows;
				pdf417Generator.YToXRatio = _fYToXRatio = fYToXRatio;
			}
			

			// 第二步
			_stringFormat = GetStringFormat( _textAlignment ); 

			// 第三步
			PrepareDatas();
		}
		#endregion
	}
}
