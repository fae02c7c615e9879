/*
 * Represents a barcode as a drawable, selectable element. It keeps the barcode settings and
 * forwards the symbology-specific ones to a generator object that GetBarCodeGenerator picks from
 * the symbology; that generator validates data, builds the bar width pattern, measures it and
 * draws it. Data assigned through CodeData is kept only if the generator accepts it, and
 * PrepareDatas must then run to fill the display text, pattern and width that Draw, Size and
 * GetBound read. Serial numbers sit between '#' marks in the data, and IncreaseSN steps them in
 * place. The generator and StringFormat are not serialized, so OnReload rebuilds them after
 * loading.
 */
namespace MyGraphics
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Drawing.Drawing2D;

	/// <summary>
	/// 条码图元
	/// </summary>
	[Serializable()]
	public class BarCode : GBase
	{
		#region 变量
		/// <summary>
		/// Generator for the current symbology; validation, pattern building, width measuring and
		/// drawing all go through it. It is excluded from serialization, so the constructor, the
		/// Symbology setter, Copy and OnReload rebuild it through GetBarCodeGenerator. Draw returns
		/// early when it is null, but most other members that use it dereference it directly.
		/// </summary>
		[NonSerialized()] // 生成类不需要序列化
		private BarCodeSet.BarCodeGeneratorBase	        _bcGenerator = null; 
		/// <summary>
		/// Selects which generator GetBarCodeGenerator builds; changing it through the property
		/// replaces the generator and revalidates the data.
		/// </summary>
		private BarCodeSet.BarCodeSymbology				_bcSymbology = BarCodeSet.BarCodeSymbology.Code39;		
		/// <summary>
		/// Raw data as entered, which may keep '#' marks around a serial number. It is stored only
		/// after the generator accepts it with the marks removed, and it is emptied when rejected.
		/// </summary>
		private string					 _strCodeData = String.Empty;		
		private bool					 _bCalcCheckSum = true;		
		private float					 _fWideNarrowRatio = 3f;
		/// <summary>
		/// Scale applied to the unscaled pattern width in Size, GetBound and DrawBackGround, and
		/// passed to the generator's drawing calls; for PDF417 it also multiplies the row count to
		/// give the height.
		/// </summary>
		private float					 _fModule = 1f;         //缩放比例		
		private string	      			 _strDisplayText = String.Empty;	
		/// <summary>
		/// Width pattern from the generator's MakeBarCodePattern; it is handed back to
		/// CalcBarCodeWidth and DrawBarCode, and it is cleared when data is rejected.
		/// </summary>
		private ArrayList				 _aBarCodeWidthPattern = new ArrayList();		
		private PointF					 _pfPosition = PointF.Empty;
		/// <summary>
		/// Unscaled pattern width from CalcBarCodeWidth, set by PrepareDatas. It is zero after
		/// rejected data and is reduced by the generator's spacing width when the text is hidden.
		/// </summary>
		private float				     _fWidth;
		/// <summary>
		/// Drawing height for linear symbologies; PDF417 height comes from Module times the row
		/// count instead. EndSize limits it to 16 through 60 after a resize.
		/// </summary>
		private float					 _fHeight = 60f;
		private BarCodeSet.TextAlignment        _textAlignment =  BarCodeSet.TextAlignment.Justify;
		/// <summary>
		/// Rebuilt from _textAlignment by the constructor, the TextAlignment setter, Copy and
		/// OnReload, since it is not serialized.
		/// </summary>
		[NonSerialized()]
		private StringFormat			 _stringFormat = StringFormat.GenericTypographic;			
		private bool					 _bShowText = true;
		private bool					 _bHasPadding = false;
		/// <summary>
		/// Margins around the bars, used by Draw, DrawBarCodeText and DrawBackGround when
		/// HasPadding is set, and by GetBound.
		/// </summary>
		private BarCodeSet.PaddingSetup  _rtPaddingSetup = new BarCodeSet.PaddingSetup();
		/// <summary>
		/// When true, the text between the first two '#' marks is a serial number; IncreaseSN steps
		/// it, and PrepareDatas strips the marks before encoding.
		/// </summary>
		private bool					 _bHasSN = false;	
		private int					     _nLen = -1;	
		/// <summary>
		/// Codabar start/stop pair. It is pushed into the generator whenever the symbology is
		/// Codabar, because GetBarCodeGenerator does not set it.
		/// </summary>
		private BarCodeSet.CodabarStartStopPair _startStopPair = BarCodeSet.CodabarStartStopPair.AT;	
		/// <summary>
		/// PDF417 settings kept alongside the generator. Creating a PDF417 generator overwrites all
		/// six with its defaults, which is why Copy and OnReload reapply saved values afterwards.
		/// </summary>
		private BarCodeSet.PDF417CompactionMode _cmCompactionMode = BarCodeSet.PDF417CompactionMode.Text;	
		private BarCodeSet.ErrorCorrectionLevel _eclErrorCorrectionLevel = BarCodeSet.ErrorCorrectionLevel.Level2;	
		private bool					 _bTruncateSymbol;
		private float					 _fYToXRatio = 3f;	
		private int						 _nColumns = 1;		
		private int						 _nRows = 3;
		#endregion		

			
		#region 构造函数
		/// <summary>
		/// Constructor
		/// </summary>
		public BarCode()
		{
			// Marks this element with the barcode kind from ObjectIDs.
			_nID = ObjectIDs.BarCode;
			// The generator is built from the default symbology after the field initializers have
			// run, so it picks up the default check-sum flag and ratio.
			_bcGenerator = GetBarCodeGenerator(_bcSymbology);
			_stringFormat = GetStringFormat(_textAlignment);
		}
		#endregion				
		
		#region 属性
		/// <summary>
		/// 获取或者设置条码的码制
		/// </summary>
		public BarCodeSet.BarCodeSymbology Symbology
		{
			get
			{
				return _bcSymbology;
			}
			set
			{
				// The old generator is discarded. The new one receives the check-sum flag and
				// ratio, and for PDF417 the PDF417 fields are reset to the new generator's
				// defaults.
				_bcSymbology = value;
				// update generator				
				_bcGenerator = GetBarCodeGenerator(_bcSymbology);
				// GetBarCodeGenerator leaves the Codabar pair unset, so it is applied here.
				if(_bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
				{
					((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
				}
				//判断新的编码制式下条码数据是否符合规则
				if( !_bcGenerator.IsValidText(_strCodeData.Replace("#",String.Empty)) )
				{
					// Rejected data clears the data and everything derived from it, so no pattern
					// from the old symbology remains.
					_strCodeData = String.Empty;
					_fWidth = 0f;
					_strDisplayText = String.Empty;						
					_aBarCodeWidthPattern.Clear();
					_aBarCodeWidthPattern.TrimToSize();
					GC.Collect();
				}
			}
		}
		/// <summary>
		/// 获取或者设置条码数据
		/// </summary>
		public string CodeData
		{
			get
			{
				return _strCodeData;
			}
			set
			{
                // A null value throws here. The '#' serial marks are removed only for validation;
                // the stored value keeps them.
                string tempdata = value.Replace("#", String.Empty);

			    // Validation uses the current generator, so Symbology must be set before CodeData
			    // when both change. Nothing is rebuilt here; PrepareDatas must run before the new
			    // data is drawn.
			    if ( _bcGenerator.IsValidText(tempdata) )
			    {
				    _strCodeData = value;
			    }
			    else
			    {
				    // Invalid data does not raise an exception. The property simply reads back as
				    // empty, with width, display text and pattern cleared.
				    _strCodeData = String.Empty;						
				    _fWidth = 0f;	
				    _strDisplayText = String.Empty;
				    _aBarCodeWidthPattern.Clear();
				    _aBarCodeWidthPattern.TrimToSize();
				    System.GC.Collect();
			    }
			}
		}
		///<summary>
		/// 获取或者设置是否计算条码数据的校验位
		///</summary>
		public bool CalcCheckSum
		{
			get
			{
				return _bCalcCheckSum;
			}
			set
			{
				_bCalcCheckSum = value;
				// Pushed into the live generator now; GetBarCodeGenerator reapplies it whenever
				// the generator is replaced.
				_bcGenerator.CalcCheckSum = _bCalcCheckSum;
			}
		}
		/// <summary>
		/// 获取或者设置条码的宽条窄条的比值
		/// </summary>
		public float WideNarrowRatio
		{
			get
			{
				return _fWideNarrowRatio;
			}
			set
			{
				// The generator adjusts a ratio outside its allowed range, so read the value back from it
				_bcGenerator.WideNarrowRatio = value;
				_fWideNarrowRatio = _bcGenerator.WideNarrowRatio;				
			}
		}
		/// <summary>
		/// 获取或者设置条码的缩放比例
		/// </summary>
		public float Module
		{
			get
			{
				return _fModule;
			}
			set
			{
				// No range check is made. The new scale takes effect in the next Size, GetBound or
				// Draw without rerunning PrepareDatas, since the stored width is unscaled.
				_fModule = value;
			}
		}		
		/// <summary>
		/// 获取条码码制名称
		/// </summary>
		public override string Name
		{
			get
			{
				// Comes from the generator, so it changes with Symbology.
				return _bcGenerator.Name;
			}
		}
		/// <summary>
		/// 获取条码下方显示的文字
		/// </summary>
		public string DisplayText
		{
			get
			{
				// Filled by PrepareDatas; it is empty until then and after rejected data.
				return _strDisplayText;
			}
		}
		/// <summary>
		/// 获取或设置条码的位置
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
		}
		/// <summary>
		/// 获取或设置条码的X轴坐标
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
		}
		/// <summary>
		/// 获取或设置条码的Y轴坐标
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
		}
		/// <summary>
		/// 获取条码的宽度
		/// </summary>
		public float Width
		{
			get
			{
				// Unscaled; multiply by Module for the drawn bar width, as Size does.
				return _fWidth;
			}
		}
		/// <summary>
		/// 获取或者设置条码的高度
		/// </summary>
		public float Height
		{
			get
			{
				// For PDF417 the height is Module times the generator's row count, and _fHeight is
				// ignored; the setter still stores _fHeight for the other symbologies.
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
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
		}
		/// <summary>
		/// 获取条码图形占有的空间
		/// </summary>
		public SizeF Size
		{
			get
			{
				// Width is scaled by Module, and height is _fHeight for every symbology. The
				// setter changes only the height, since the width is set only by PrepareDatas.
				return new SizeF(_fWidth * _fModule, _fHeight);
			}
			set
			{
				_fHeight = value.Height;
			}
		}
		/// <summary>
		/// 获取或者设置条码下方数据的对其方式
		/// </summary>
		public BarCodeSet.TextAlignment TextAlignment
		{
			get
			{
				return _textAlignment;
			}
			set
			{
				_textAlignment = value;
				// The StringFormat is cached, so it is rebuilt whenever the alignment changes.
				_stringFormat = GetStringFormat(_textAlignment);
			}
		}
		/// <summary>
		/// 获取或者设置是否需要在条码的下方显示数据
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
		/// 获取或者设置是否需要在条码的周围添加空白空间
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
		/// 获取或者设置条码周围空白空间的大小
		/// </summary>
		public BarCodeSet.PaddingSetup PaddingSetup
		{
			get
			{
				return _rtPaddingSetup;
			}
			set
			{
				_rtPaddingSetup = value;
			}
		}
		/// <summary>
		/// 获取或者设置条码是否有序列号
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
		/// 获取或者设置条码数据的最大长度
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
		/// <summary>
		/// 获取或者设置Codabar条码收尾的字母组合
		/// </summary>
		public BarCodeSet.CodabarStartStopPair StartStopPair
		{
			get
			{
				return _startStopPair;
			}
			set
			{
				_startStopPair = value;
				if(_bcSymbology == BarCodeSet.BarCodeSymbology.Codabar )
				{
					((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
				}
			}
		}
		/// <summary>
		/// 是否可以填充颜色
		/// </summary>
		public override bool HasFillColor
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// 获取图元的中心点
		/// </summary>
		public override Point Center
		{
			get
			{
				// Built from GetBound, so it includes padding and the sides swapped by rotation;
				// the result is truncated to whole units.
				Size size = this.GetBound().Size;
				return new Point((int)(_pfPosition.X + size.Width / 2), 
					(int)(_pfPosition.Y + size.Height / 2));
			}
		}
		/// <summary>
		/// PDF417二维条码压缩/加密模式
		/// </summary>
		public BarCodeSet.PDF417CompactionMode CompactionMode
		{
			get
			{
				return _cmCompactionMode;
			}
			set
			{
				// The generator is updated only when the value changes and the symbology is
				// PDF417. Otherwise the value is just stored, and switching Symbology to PDF417
				// later replaces it with the new generator's default.
				if(value != _cmCompactionMode)
				{
					_cmCompactionMode = value;
					// 设置PDF417条码性质
					if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
					{
						((BarCodeSet.PDF417Generator)_bcGenerator).CompactionMode = _cmCompactionMode;
					}
				}
			}
		}
		/// <summary>
		/// PDF417二维条码终止符号
		/// </summary>
		public bool TruncateSymbol
		{
			get
			{
				return _bTruncateSymbol;
			}
			set
			{
				// Stored for every symbology but pushed only to a PDF417 generator.
				_bTruncateSymbol = value;
				// 设置PDF417条终止
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).TruncateSymbol = _bTruncateSymbol;
				}
			}
		}

		/// <summary>
		/// PDF417二维条码误码译码纠错容错定义
		/// </summary>
		public BarCodeSet.ErrorCorrectionLevel ErrorCorrectionLevel
		{
			get
			{
				return _eclErrorCorrectionLevel;
			}
			set
			{
				_eclErrorCorrectionLevel = value;
				// 设置PDF417条纠错级别
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).ErrorCorrectionLevel = _eclErrorCorrectionLevel;
				}
			}
		}
		/// <summary>
		/// PDF417二维条码高度宽度比
		/// </summary>
		public virtual float YToXRatio
		{
			get
			{
				return _fYToXRatio;
			}
			set
			{
				// Clamped to at least 3: 2 becomes 3, while 4.5 stays 4.5.
				_fYToXRatio = Math.Max(value, 3.0f);
				// 设置PDF417条码高度宽度比
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).YToXRatio = _fYToXRatio;
				}
			}
		}
		/// <summary>
		/// PDF417二维条码的列数
		/// </summary>
		public int Columns
		{
			get
			{
				return _nColumns;
			}
			set
			{
				// Clamped to 1 through 30: 0 becomes 1 and 45 becomes 30.
				_nColumns = Math.Min(Math.Max(1, value), 30);
				// 设置PDF417条码的列数
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).Columns = _nColumns;
				}
			}
		}
		/// <summary>
		/// PDF417二维条码的行数
		/// </summary>
		public int Rows
		{
			get
			{
				return _nRows;
			}
			set
			{
				// Clamped to 3 through 90: 1 becomes 3 and 100 becomes 90. For PDF417 the
				// generator's row count drives Height and GetBound.
				_nRows = Math.Min(Math.Max(3, value), 90);
				// 设置PDF417条码的行数
				if( _bcSymbology == BarCodeSet.BarCodeSymbology.PDF417 )
				{
					((BarCodeSet.PDF417Generator)_bcGenerator).Rows = _nRows;
				}
			}
		}
		#endregion			
		
		#region 方法		
		/// <summary>
		///  创建Generator.
		/// </summary>		
		/// <param name="symbology">条码码制</param>		
		/// <returns>BarCodeGeneratorBase 指定场合的generator.</returns>
		private BarCodeSet.BarCodeGeneratorBase GetBarCodeGenerator(BarCodeSet.BarCodeSymbology symbology)
		{
			// Returns null for a symbology not listed in the switch; every listed one gets a fresh
			// generator.
			BarCodeSet.BarCodeGeneratorBase InstGen = null;
			switch( symbology )
			{
				case BarCodeSet.BarCodeSymbology.Code39:
					InstGen = new BarCodeSet.Code39Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Industrial2of5:
					InstGen = new BarCodeSet.Industrial2of5Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN13:
					InstGen = new BarCodeSet.EAN13Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN8:
					InstGen = new BarCodeSet.EAN8Generator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCA:
					InstGen = new BarCodeSet.UPCAGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCE0:
					InstGen = new BarCodeSet.UPCE0Generator();
					break;
				case BarCodeSet.BarCodeSymbology.UPCE1:
					InstGen = new BarCodeSet.UPCE1Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Codabar:
					InstGen = new BarCodeSet.CodabarGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.Code128:
					InstGen = new BarCodeSet.Code128Generator();
					break;
				case BarCodeSet.BarCodeSymbology.EAN128:
					InstGen = new BarCodeSet.EAN128Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code11:
			    	InstGen = new BarCodeSet.Code11Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code93:
					InstGen = new BarCodeSet.Code93Generator();
					break;
				case BarCodeSet.BarCodeSymbology.Code93Extended:
					InstGen = new BarCodeSet.Code93ExtendedGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.PostNet:
					InstGen = new BarCodeSet.PostNetGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.Matrix2of5:
					InstGen = new BarCodeSet.Matrix2of5Generator();
					break;
				case BarCodeSet.BarCodeSymbology.MSI:
					InstGen = new BarCodeSet.CodeMSIGenerator();
					break;
				case BarCodeSet.BarCodeSymbology.PDF417:
					InstGen = new BarCodeSet.PDF417Generator();	
					// Side effect: the PDF417 fields are overwritten with the new generator's
					// defaults, so callers that need earlier values, such as OnReload, save them
					// first.
					BarCodeSet.PDF417Generator objPDF417 = (BarCodeSet.PDF417Generator)InstGen;
					_bTruncateSymbol = objPDF417.TruncateSymbol;
					_cmCompactionMode =	objPDF417.CompactionMode;
					_eclErrorCorrectionLevel = objPDF417.ErrorCorrectionLevel;
					_nColumns =	objPDF417.Columns;
					_nRows = objPDF417.Rows;
					_fYToXRatio = objPDF417.YToXRatio;
					break;
			}
			// Every new generator receives the current check-sum flag and wide/narrow ratio.
			if( InstGen != null )
			{
				InstGen.CalcCheckSum = _bCalcCheckSum;
				InstGen.WideNarrowRatio = _fWideNarrowRatio;
			}
			return InstGen;
		}
		/// <summary>
		/// 获取条码数据显示的StringFormat。
		/// </summary>
		/// <param name="alignment">条码数据的对齐方式</param>
		/// <returns>对应的StringFormat</returns>
		private StringFormat GetStringFormat(BarCodeSet.TextAlignment alignment)
		{
			StringFormat stringFormat = new StringFormat();
			// NoWrap keeps the text on one line under the bars.
			stringFormat.FormatFlags = StringFormatFlags.NoWrap;
			switch (alignment)
			{
				case BarCodeSet.TextAlignment.Left:
					stringFormat.Alignment = StringAlignment.Near;
					break;
				case BarCodeSet.TextAlignment.Center:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				case BarCodeSet.TextAlignment.Right:
					stringFormat.Alignment = StringAlignment.Far;
					break;
				// Justify maps to centered drawing here; the TextAlignment value itself is also
				// passed to the generator's DrawBarCodeText.
				case BarCodeSet.TextAlignment.Justify:
					stringFormat.Alignment = StringAlignment.Center;
					break;
				default:
					stringFormat.Alignment = StringAlignment.Near;
					break;
			}
			return stringFormat;
		}
		/// <summary>
		/// 根据条码数据生成显示文字和条码图案
		/// </summary>
		/// <returns>生成成功返回True</returns>
		public bool PrepareDatas()
		{
			// Empty data returns false at once and leaves the previous display text, pattern and
			// width as they are.
			if ( _strCodeData == String.Empty )
			{
				return false;
			}
			string labelText = _strCodeData;
			// With serial numbers on, the '#' marks are removed before encoding, so "AB#0419#X" is
			// encoded as "AB0419X". Otherwise any '#' reaches the generator unchanged.
			if( _bHasSN)
			{
				labelText = labelText.Replace("#",String.Empty);
			}
			_strDisplayText = _bcGenerator.MakeDisplayText(labelText);
			_aBarCodeWidthPattern = _bcGenerator.MakeBarCodePattern(labelText);
			// The width is measured from the pattern just built, so these three calls must stay in
			// this order.
			_fWidth = _bcGenerator.CalcBarCodeWidth(_aBarCodeWidthPattern);

			// A failure here still leaves the new display text, pattern and width stored.
			if (_aBarCodeWidthPattern.Count == 0 || _fWidth <= 0)
			{
				return false;
			}

			// Without text, the generator's spacing width is subtracted from the stored width: 110
			// with spacing 10 becomes 100.
			if (!_bShowText)
			{
				_fWidth -= _bcGenerator.GetSpacingWidth();
			}

			return true;
		}
		/// <summary>
		/// 获取按照当前角度旋转的变换矩阵
		/// </summary>
		/// <returns>变换矩阵</returns>
		private Matrix GetCurrentMatrix()
		{
			Matrix mat = new Matrix();
			// Identity for angle 0. For 90, 180 and 270 the element is rotated about Position and
			// then shifted by the bound size, so it still lies inside the rectangle GetBound
			// reports from Position.
			if(this.Angle != 0)
			{
				Size size = this.GetBound().Size;
				if(Angle == 90)
				{
					mat.Translate(size.Width, 0);
				}
				else if(Angle == 180)
				{
					mat.Translate(size.Width, size.Height);
				}
				else if(Angle == 270)
				{
					mat.Translate(0, size.Height);
				}
				// RotateAt is prepended after the translation, so points are rotated first and
				// then shifted. At 90 the rotated shape swings to the left of Position; adding the
				// bound width, which at 90 is the bar height, moves it back. Other angles get
				// rotation only.
				mat.RotateAt(this.Angle, _pfPosition);
			}
			return mat;
		}

		/// <summary>
		/// 绘制条码图形
		/// </summary>
		/// <param name="Rect">无用</param>
		/// <param name="g">绘制图形的Graphics对象</param>
		public override void Draw(Rectangle Rect, Graphics g)
		{
			// Without a generator, such as on a deserialized element before OnReload, nothing is
			// drawn.
			if(_bcGenerator == null)
				return;
			// Saving the state lets Restore undo the rotation transform applied next.
			GraphicsState gsOld = g.Save();
			
			g.MultiplyTransform(this.GetCurrentMatrix());
			SmoothingMode mode = g.SmoothingMode;
			// Antialiasing is off while bars are filled, so bar edges are not blended.
			g.SmoothingMode = SmoothingMode.None;
			
			DrawBackGround(g);
			// Bars start one unit inside the white background, which DrawBackGround makes 2 units
			// wider and taller to match. With padding, the left and top padding replace that unit.
			PointF pfBarCodePosition = new PointF(_pfPosition.X + 1, _pfPosition.Y + 1);
			if(this.HasPadding)
			{
				pfBarCodePosition.X = _pfPosition.X + PaddingSetup.Left;
				pfBarCodePosition.Y = _pfPosition.Y + PaddingSetup.Top;
			}
			if(!this.ShowText)
			{
				_bcGenerator.DrawBarCode( g,
					new RectangleF(pfBarCodePosition, this.Size),
					_aBarCodeWidthPattern,
					_fModule,
					_bShowText);
				g.SmoothingMode = mode;
			}
			else
			{
				RectangleF rtcbarCode = new RectangleF(pfBarCodePosition, this.Size);
				// 11 units at the bottom are kept free for the text, which DrawBarCodeText places
				// 10 units above the bottom of _fHeight.
				rtcbarCode.Height -= 11;//留出显示字符的位置
				_bcGenerator.DrawBarCode( g,
					rtcbarCode,
					_aBarCodeWidthPattern,
					_fModule,
					_bShowText );
				g.SmoothingMode = mode;
				DrawBarCodeText(g);
			}	
			g.SmoothingMode = mode;
			g.Restore(gsOld);
			// Handles are drawn after Restore, so they use unrotated coordinates and the bound
			// from GetBound, whose sides are already swapped at 90 and 270.
			if(IsSelected) ShowSelectedPoint(g);
		}

		/// <summary>
		/// 绘制条码数据文字
		/// </summary>
		/// <param name="g">绘制图形的Graphics对象</param>
		private void DrawBarCodeText(Graphics g)
		{
			Font barcodeFont = null;
			// The font size follows the module: 8 points at Module 1 or more, 5 points below that.
			if(_fModule>=1)
			{
				barcodeFont = new Font("黑体", 8f);
			}
			else
			{
				barcodeFont = new Font("黑体", 5f);
			}

			PointF pfBarCodePosition = new PointF(_pfPosition.X + 1, _pfPosition.Y + 1);
			if(this.HasPadding)
			{
				pfBarCodePosition.X = _pfPosition.X + PaddingSetup.Left;
				pfBarCodePosition.Y = _pfPosition.Y + PaddingSetup.Top;
			}
			
			// The text box starts 10 units above the bottom of _fHeight and is as tall as the
			// font. Its width is the unscaled _fWidth, with Module passed to the generator
			// alongside it.
			RectangleF rtText = new RectangleF(pfBarCodePosition.X,pfBarCodePosition.Y+_fHeight-10,
				_fWidth,barcodeFont.Height);
			_bcGenerator.DrawBarCodeText(g,_strDisplayText,barcodeFont,rtText,_stringFormat, 
				_textAlignment, _fModule );
		}
		/// <summary>
		/// 绘制白色背景
		/// </summary>
		/// <param name="g">绘制图形的Graphics对象</param>
		private void DrawBackGround(Graphics g)
		{
			// Background width is the scaled bar width plus one unit on each side, so width 100 at
			// Module 1.5 gives 152. With padding, the left and right padding replace those 2
			// units.
			float nWidth = _fWidth*_fModule+2;
			if( _bHasPadding )
			{
				nWidth = _fWidth * _fModule + this.PaddingSetup.Left+this.PaddingSetup.Right;				
			}
			float nHeight = this.Height+2;
			// PDF417 height is Module times the row count plus 2; with padding, the 2 is swapped
			// for top plus bottom padding.
			if(_bcSymbology == BarCodeSet.BarCodeSymbology.PDF417)
			{
				nHeight = _fModule*((BarCodeSet.PDF417Generator)_bcGenerator).Rows+2;
				if(_bHasPadding)
				{
					nHeight += this.PaddingSetup.Top + this.PaddingSetup.Bottom - 2;
				}
			}
			else
			{
				if(_bHasPadding)
				{
					// Linear codes use Height plus top and bottom padding, replacing the 2-unit
					// margin.
					nHeight = this.Height + this.PaddingSetup.Top+this.PaddingSetup.Bottom;
				}
			}
			if(_bShowText)
			{
				// With text shown and Module above 1, the spacing width times (Module − 1) is
				// taken off: spacing 10 at Module 2 removes 10.
				if(_fModule >1)
				{
					nWidth -= _bcGenerator.GetSpacingWidth()*(_fModule-1);
				}
			}
			RectangleF rtBackGround = new RectangleF(this.Position.X,this.Position.Y,nWidth,nHeight);
			g.FillRectangle(Brushes.White, rtBackGround);
		}
		/// <summary>
		/// 判断文字是否符合条码规则
		/// </summary>
		/// <param name="text">需要判断的文字</param>
		/// <returns>是否符合</returns>
		public bool IsValidText(string text)
		{
			// Unlike the CodeData setter, this does not remove '#' marks before checking.
			return _bcGenerator.IsValidText(text);
		}

		/// <summary>
		///获取条码序列号
		/// </summary>
		/// <returns>条码序列号</returns>
		public string GetSNString()
		{
			return GetSNString(this._strCodeData);
		}

		/// <summary>
		///获取条码序列号
		/// </summary>
		/// <param name="str">用来获取序列号的字符串</param>
		/// <returns>条码序列号</returns>
		public string GetSNString(string str)
		{
			// Returns empty whenever serial numbers are off, whatever marks the string holds.
			if(!this.HasSN)
			{
				return string.Empty;
			}
			// The serial is the text between the first two '#' marks. Example: "AB#0419#X" gives
			// "0419". With fewer than two marks there is no serial and it returns an empty string.
			int firstPos = str.IndexOf("#") + 1;
			int secondPos = str.IndexOf("#",firstPos);
			return secondPos < 0 ? string.Empty : str.Substring(firstPos, secondPos-firstPos);
		}
		/// <summary>
		/// 获取序列号的起始位置 
		/// </summary>
		/// <returns>序列号的起始位置</returns>
		private int GetSNPosition()
		{
			// Index just after the first '#', or 0 when there is none; IncreaseSN adds it to
			// serial offsets to edit the full data string.
			return this._strCodeData.IndexOf("#") + 1;
		}
		/// <summary>
		/// 增加条码流水序号 
		/// </summary>
		public void IncreaseSN()
		{
			if(!this.HasSN)
			{
				return;
			}
			// Characters that, after a backslash in Code128 or EAN128 data, form a pair that the
			// increment skips.
			string controlChars = "0123456789" + "ABCDEFGHIJKLMNOPQRSTUVW" + "abcd"; 
			int snPos = this.GetSNPosition();
			string strRebuild = this._strCodeData;
			string orgSnString = this.GetSNString(this._strCodeData);
			// The serial is stepped from its last character backwards with carry. An empty serial
			// skips the loop and only reruns PrepareDatas.
			int maxIndex = orgSnString.Length;
			bool fIsIncreased = false;
			bool hasAlNum = false;
			bool fIsOverflow = false;

			while(maxIndex > 0)
			{
				// The serial is re-read from the rebuilt data on each pass, so a digit rolled over
				// earlier is seen as '0' when the carry moves to the next position.
				orgSnString = this.GetSNString(strRebuild);
				
				if(_bcSymbology == BarCodeSet.BarCodeSymbology.Code128 || _bcSymbology == BarCodeSet.BarCodeSymbology.EAN128)
				{
					// A backslash pair at the current end is skipped as a unit: for serial "12\A",
					// "\A" is left alone and "2" is stepped to give "13\A".
					if(controlChars.IndexOf(orgSnString[maxIndex-1]) != -1 && 
						maxIndex >= 2 && orgSnString[maxIndex-2] == '\\')
					{	
						maxIndex -= 2;
						continue;
					}
				}
				
				if(Char.IsDigit(orgSnString[maxIndex-1]))
				{
					hasAlNum = true;
					int a = Convert.ToInt32(orgSnString[maxIndex-1].ToString());
					// Digits 0 to 8 step up by one and end the loop; 9 becomes 0 and the carry
					// moves one position left. Trace for "AB#0419#X": 9 becomes 0, then 1 becomes
					// 2, giving "AB#0420#X".
					if(a <= 8)
					{
						++a;
						strRebuild = strRebuild.Remove(snPos+maxIndex-1,1);
						strRebuild = strRebuild.Insert(snPos+maxIndex-1,a.ToString());
						fIsIncreased = true;
					}
					else
					{	
						strRebuild = strRebuild.Remove(snPos+maxIndex-1,1);
						strRebuild = strRebuild.Insert(snPos+maxIndex-1,"0");
						fIsOverflow = true;
					}
				}
				else if(Char.IsLetter(orgSnString[maxIndex-1]))
				{
					hasAlNum = true;
					char c = orgSnString[maxIndex-1];
					// Letters up to 'Y' step to the next character code. Any letter with a higher
					// code, which includes 'Z' and every lowercase letter, becomes 'A' and
					// carries.
					if(c <= 'Y')
					{
						c = Convert.ToChar(Convert.ToInt32(c) + 1);
						strRebuild = strRebuild.Remove(snPos+maxIndex-1,1);
						strRebuild = strRebuild.Insert(snPos+maxIndex-1,c.ToString());
						fIsIncreased = true;
					}
					else
					{	
						strRebuild = strRebuild.Remove(snPos+maxIndex-1,1);
						strRebuild = strRebuild.Insert(snPos+maxIndex-1,"A");
						fIsOverflow = true;
					}
				}
				// A step without carry stores the result and stops.
				if(fIsIncreased)
				{
					this._strCodeData = strRebuild;
					break;
				}
				else
				{
					if(fIsOverflow)
					{
						// A carry out of the first position stores the wrapped result, so "999"
						// becomes "000". Characters that are neither digits nor letters are passed
						// over unchanged.
						if(maxIndex == 1)
						{
							this._strCodeData = strRebuild;
							break;
						}
					}	
				}
				
				--maxIndex;
				// After passing the first position, a serial holding digits or letters restarts
				// from its last character; a serial with neither ends the loop with the data
				// unchanged.
				if(maxIndex <= 0 && hasAlNum != false)
				{
					maxIndex = orgSnString.Length;
				}
				else
				{
					if(maxIndex <= 0)
					{
						break;
					}	
				}	
			}
			// The data is written directly, without revalidation, and the derived pattern and
			// width are rebuilt from it.
			this.PrepareDatas();	
		}

		/// <summary>
		/// 将当前对象复制一份并返回地址
		/// </summary>
		/// <returns>复制的条码对象</returns>
		public override GBase Copy()
		{
			// The new element's constructor builds a default generator first; it is replaced below
			// once the fields are copied.
			BarCode barcode = new BarCode();
			barcode._aBarCodeWidthPattern = new ArrayList();
			barcode._bCalcCheckSum  = _bCalcCheckSum;
			barcode._bcGenerator = null;
			barcode._bcSymbology = _bcSymbology;
			barcode._bHasSN = _bHasSN;
			barcode._bShowText = _bShowText;
			barcode._fHeight = _fHeight;
			barcode._fModule = _fModule;
			barcode._fWideNarrowRatio= _fWideNarrowRatio;
			barcode._nLen = _nLen;
			barcode._pfPosition = _pfPosition;
			barcode._fAngle = this._fAngle;
			barcode._strCodeData = _strCodeData;
			barcode._textAlignment = _textAlignment;
            barcode._bHasPadding = _bHasPadding;
            barcode._rtPaddingSetup = _rtPaddingSetup;
			barcode._startStopPair = _startStopPair;
			// The generator is rebuilt after the check-sum flag and ratio are copied, since
			// GetBarCodeGenerator reads them.
			barcode._bcGenerator   = barcode.GetBarCodeGenerator(_bcSymbology);
			if(_bcSymbology == BarCodeSet.BarCodeSymbology.Codabar)
			{
				((BarCodeSet.CodabarGenerator)barcode._bcGenerator).StartStopPair = _startStopPair;
			}
			else if(_bcSymbology == BarCodeSet.BarCodeSymbology.PDF417)
			{
				// PDF417 values go through the properties after the generator exists, because
				// creating it reset the fields to defaults. The setters clamp each value and push
				// it into the generator.
				barcode.TruncateSymbol = _bTruncateSymbol;
				barcode.CompactionMode = _cmCompactionMode;
				barcode.ErrorCorrectionLevel = _eclErrorCorrectionLevel;
				barcode.Rows = _nRows;
				barcode.Columns = _nColumns;
				barcode.YToXRatio = _fYToXRatio;
			}
			// Recomputes display text, pattern and width from the copied data rather than copying
			// them.
			barcode.PrepareDatas();
			barcode._stringFormat = barcode.GetStringFormat(_textAlignment);
			return barcode;
		}

		/// <summary>
		/// 计算Region
		/// </summary>
		/// <returns>返回条码对象按照当前角度旋转后的Region</returns>
		public override Region GetRgn()
		{
			Rectangle rect = this.GetBound();
			if(this._bSelected)
			{
				// Selected elements get 10 extra units on each side, so the handles, drawn up to 7
				// units outside the bound, fall inside the region.
				rect.Inflate(10, 10);
			}
			return new Region(rect);
		}
		/// <summary>
		/// 绘制控制点
		/// </summary>
		/// <param name="g">绘制图形的Graphics对象</param>
		private void ShowSelectedPoint(Graphics g)
		{
			// Eight handles are drawn as circles of radius 3, centred 4 units outside the bound's
			// corners and side midpoints; zoom is fixed at 1.
			SizeF size = (SizeF)this.GetBound().Size;
			PointF point = _pfPosition;
			float zoom = 1.0f;
			RectangleF rect = RectangleF.Empty;
			Pen pen = new Pen(Brushes.Black, zoom);

            point = _pfPosition;
			point.X = point.X - zoom*4;
			point.Y = point.Y - zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X +size.Width/2;
			point.Y = point.Y-zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X +size.Width + zoom*4;
			point.Y = point.Y - zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X - zoom*4;
			point.Y = point.Y +size.Height/2;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X - zoom*4;
			point.Y = point.Y + size.Height +zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X + size.Width/2;
			point.Y = point.Y + size.Height +zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
			rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X + size.Width + zoom*4;
			point.Y = point.Y + size.Height +zoom*4;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
			
			point = _pfPosition;
			point.X = point.X + size.Width + zoom*4;
			point.Y = point.Y + size.Height/2;
			rect = new RectangleF(point, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			g.FillEllipse(Brushes.White, rect);
			g.DrawEllipse(pen, rect);
		}
		/// <summary>
		/// 点击测试
		/// </summary>
		/// <param name="point">测试的点</param>
		/// <returns>测试结果，非0为点击了控制点,-1表示没有点击</returns>
		public override int HitTest(Point point)
		{
			// A point outside the region returns -1. Inside, 0 means the body, and 1 to 8 name a
			// handle: 1 top-left, 2 top-right, 3 bottom-right, 4 bottom-left, 5 top, 6 right, 7
			// bottom, 8 left.
			if(!(this.PointInRgn(GetRgn(), (PointF)point)))
			{
				return -1;
			}

			PointF pointTest = _pfPosition;
			SizeF size = (SizeF)this.GetBound().Size;
			float zoom = 1.0f;
			RectangleF rect = RectangleF.Empty;

			// At 0 and 180, only the top and bottom midpoints are tested, with a 4-unit half size.
			// At other angles, only the left and right midpoints are tested, since those are the
			// sides that change the bar height when rotated.
			if(this.Angle == 0 || this.Angle==180)
			{
				pointTest = _pfPosition;
				pointTest.X = pointTest.X +size.Width/2;
				pointTest.Y = pointTest.Y-zoom*4;
				rect = new RectangleF(pointTest, 
					new SizeF(0,0));
				rect.Inflate(zoom*4, zoom*4);
				if(rect.Contains(point))
				{
					return 5;//top
				}
			
				pointTest = _pfPosition;
				pointTest.X = pointTest.X +size.Width/2;
				pointTest.Y = pointTest.Y + size.Height +zoom*4;
				rect = new RectangleF(pointTest, 
					new SizeF(0,0));
				rect.Inflate(zoom*4, zoom*4);
				if(rect.Contains(point))
				{
					return 7;//bottom
				}
			}
			else
			{
				pointTest = _pfPosition;
				pointTest.X = pointTest.X - zoom*4;
				pointTest.Y = pointTest.Y +size.Height/2;
				rect = new RectangleF(pointTest, 
					new SizeF(0,0));
                rect.Inflate(zoom*3, zoom*3);
				if(rect.Contains(point))
				{
					return 8;//left
				}
			
				pointTest = _pfPosition;
				pointTest.X = pointTest.X +size.Width + zoom*4;
				pointTest.Y = pointTest.Y + size.Height/2;
				rect = new RectangleF(pointTest, 
					new SizeF(0,0));
                rect.Inflate(zoom*3, zoom*3);
				if(rect.Contains(point))
				{
					return 6;//right
				}
			}

			// Corners are tested at every angle; DrawSizing and EndSize map each one to an edge
			// depending on the angle.
			pointTest = _pfPosition;
            pointTest.X = pointTest.X - zoom*4;
            pointTest.Y = pointTest.Y - zoom*4;
			rect = new RectangleF(pointTest, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			if(rect.Contains(point))
			{
				return 1;//lefttop
			}
			
			pointTest = _pfPosition;
            pointTest.X = pointTest.X +size.Width + zoom*4;
            pointTest.Y = pointTest.Y - zoom*4;
			rect = new RectangleF(pointTest, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			if(rect.Contains(point))
			{
				return 2;//rightTop
			}
			
			pointTest = _pfPosition;
            pointTest.X = pointTest.X - zoom*4;
            pointTest.Y = pointTest.Y + size.Height +zoom*4;
			rect = new RectangleF(pointTest, 
				new SizeF(0,0));
            rect.Inflate(zoom*3, zoom*3);
			if(rect.Contains(point))
			{
				return 4;//bottomleft
			}
			
			pointTest = _pfPosition;
            pointTest.X = pointTest.X + size.Width + zoom*4;
            pointTest.Y = pointTest.Y + size.Height +zoom*4;
			rect = new RectangleF(pointTest, 
				new SizeF(0,0));
			rect.Inflate(zoom*3, zoom*3);
			if(rect.Contains(point))
			{
				return 3;//bottomright
			}
			
			return 0;
		}
		/// <summary>
		/// 判断点是否在Region区域内
		/// </summary>
		/// <param name="point">需要判别的点</param>
		/// <param name="nFlags">被忽略</param>
		/// <returns>如果点在Region区域内返回True</returns>
		public override bool PtInRgn(Point point, int nFlags)
		{
			// nFlags is not used.
			return(this.PointInRgn(GetRgn(), (PointF)point));
		}
		/// <summary>
		/// 拖动鼠标绘制虚线矩形框
		/// </summary>
		/// <param name="g">Graphics对象</param>
		/// <param name="ptTopLeft">移动后的左上角座标</param>
		/// <param name="cx">横坐标移动量</param>
		/// <param name="cy">纵坐标移动量</param>
		public override void DrawDragging(Graphics g,Point ptTopLeft, int cx, int cy)
		{
			RectangleF rtBound = (RectangleF)this.GetBound();
			// The bound is moved by the top-left offset plus the drag deltas, then scaled by the
			// zoom factor.
			rtBound.Offset(ptTopLeft.X+cx, ptTopLeft.Y+cy );//按照移动增量确定矩形

			if(_fZoom != 1.0f)
			{
				rtBound.X = rtBound.X * _fZoom;
				rtBound.Y = rtBound.Y * _fZoom;
				rtBound.Width = rtBound.Width * _fZoom;
				rtBound.Height = rtBound.Height * _fZoom;
			}

			PointF[] vertexs= new PointF[4];//虚线矩形框的四个点

			vertexs[0].X = rtBound.Left;
			vertexs[0].Y  = rtBound.Top;
			vertexs[1].X = rtBound.Right;
			vertexs[1].Y  = rtBound.Top;
			vertexs[2].X = rtBound.Right;
			vertexs[2].Y  = rtBound.Bottom;
			vertexs[3].X = rtBound.Left;
			vertexs[3].Y  = rtBound.Bottom;
			
			// The outline is drawn through GDI so that a NOTXOR raster mode can be used: drawing
			// the same dotted outline twice restores the pixels under it.
			IntPtr hRIntPtrc = g.GetHdc();

			IntPtr hgdiObj = WndAPI.CreatePen(WndAPI.PS_DOT,1,WndAPI.RGB(0, 0, 0));
			IntPtr hgdiObj1 = IntPtr.Zero;

			int nmodeOld = WndAPI.SetROP2(hRIntPtrc, WndAPI.R2_NOTXORPEN);
			int nModeOld1 = WndAPI.SetBkMode(hRIntPtrc,WndAPI.TRANSPARENT);
			hgdiObj1=WndAPI.SelectObject(hRIntPtrc, hgdiObj);
			
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y);					

			// On the first move, the outline is drawn a second time, which cancels the first with
			// NOTXOR, and the flag is cleared; EndDrag and EndSize set it again.
			if(_bFirstMove)
			{
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y);
				
				_bFirstMove = false;
			}	
			// The old raster mode, background mode and pen are restored before the device context
			// is released, and the dotted pen is deleted only after it has been deselected.
			WndAPI.SetROP2(hRIntPtrc, nmodeOld);
			WndAPI.SetBkMode(hRIntPtrc,nModeOld1);
			WndAPI.SelectObject(hRIntPtrc, hgdiObj1);
			g.ReleaseHdc(hRIntPtrc);
			WndAPI.DeleteObject(hgdiObj);
			GC.Collect();			
		}
		/// <summary>
		/// 移动完成后执行
		/// </summary>
		/// <param name="cx">横坐标改变量</param>
		/// <param name="cy">纵坐标改变量</param>
		public override void EndDrag(int cx, int cy)
		{
			this._pfPosition.X += cx;
			this._pfPosition.Y += cy;
			_bFirstMove = true;
		}

		/// <summary>
		/// 拖动控制点绘制虚线矩形框
		/// </summary>
		/// <param name="g">Graphics对象</param>
		/// <param name="ptTopLeft">左上角座标</param>
		/// <param name="cx">横坐标改变量</param>
		/// <param name="cy">纵坐标改变量</param>
		/// <param name="nHitTest">控制点ID</param>
		public override void DrawSizing(Graphics g, Point ptTopLeft, int cx, int cy, int nHitTest)
		{
			RectangleF rtBound = (RectangleF)this.GetBound();
			// Only the top-left offset moves the box; the deltas move the edge chosen by the
			// handle.
			rtBound.Offset(ptTopLeft.X , ptTopLeft.Y ); 

			PointF[] vertexs= new PointF[4];//虚线矩形框的四个点

			vertexs[0].X = rtBound.Left;
			vertexs[0].Y  = rtBound.Top;
			vertexs[1].X = rtBound.Right;
			vertexs[1].Y  = rtBound.Top;
			vertexs[2].X = rtBound.Right;
			vertexs[2].Y  = rtBound.Bottom;
			vertexs[3].X = rtBound.Left;
			vertexs[3].Y  = rtBound.Bottom;

			// Top edge: handle 5, or corners 1 and 2 at 0 and 180. The box may not get shorter
			// than 16, so height 60 dragged down by 50 leaves the top at the bottom minus 16.
			if((nHitTest == 5) 
				|| ((nHitTest == 1 || nHitTest == 2) && (Angle == 0 || Angle==180)))
			{
				vertexs[0].Y  = rtBound.Top+cy;
				vertexs[1].Y  = rtBound.Top+cy;
				if(rtBound.Height-cy < 16)
				{
					vertexs[0].Y  = rtBound.Bottom-16;
					vertexs[1].Y  = rtBound.Bottom-16;
				}
			}
			else if((nHitTest == 6)
				|| ((nHitTest == 3 || nHitTest == 2) && (Angle == 90 || Angle==270)))
			{
				// Right edge: handle 6, or corners 2 and 3 at 90 and 270, with the same 16-unit
				// minimum width.
				vertexs[1].X  = rtBound.Right+cx;
				vertexs[2].X  = rtBound.Right+cx;
				if(rtBound.Width+cx < 16)
				{
					vertexs[1].X  = rtBound.Left+16;
					vertexs[2].X  = rtBound.Left+16;
				}
			}
			else if((nHitTest == 7) 
				|| ((nHitTest == 3 || nHitTest == 4) && (Angle == 0 || Angle==180)))
			{
				// Bottom edge: handle 7, or corners 3 and 4 at 0 and 180.
				vertexs[2].Y  = rtBound.Bottom+cy;
				vertexs[3].Y  = rtBound.Bottom+cy;
				if(rtBound.Height+cy < 16)
				{
					vertexs[2].Y  = rtBound.Top+16;
					vertexs[3].Y  = rtBound.Top+16;
				}
			}
			else if((nHitTest == 8) 
				|| ((nHitTest == 1 || nHitTest == 4) && (Angle == 90 || Angle==270)))
			{
				// Left edge: handle 8, or corners 1 and 4 at 90 and 270.
				vertexs[0].X  = rtBound.Left+cx;
				vertexs[3].X  = rtBound.Left+cx;
				if(rtBound.Width-cx < 16)
				{
					vertexs[0].X  = rtBound.Right-16;
					vertexs[3].X  = rtBound.Right-16;
				}
			}
			else
			{
				// Any other handle ID draws nothing.
				return;
			}
			for(int i=0;i<vertexs.Length;i++)
			{
				// Zoom is applied after clamping, so the 16-unit minimum is in unzoomed units.
				vertexs[i].X = vertexs[i].X * _fZoom;
				vertexs[i].Y = vertexs[i].Y * _fZoom;
			}

			IntPtr hRIntPtrc = g.GetHdc();

			IntPtr hgdiObj = WndAPI.CreatePen(WndAPI.PS_DOT,1,WndAPI.RGB(0, 0, 0));
			IntPtr hgdiObj1 = IntPtr.Zero;

			int nmodeOld = WndAPI.SetROP2(hRIntPtrc, WndAPI.R2_NOTXORPEN);
			int nModeOld1 = WndAPI.SetBkMode(hRIntPtrc,WndAPI.TRANSPARENT);
			hgdiObj1=WndAPI.SelectObject(hRIntPtrc, hgdiObj);
			
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y);
			WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y,0);
			WndAPI.LineTo(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y);					

			if(this._bFirstMove)
			{
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[1].X, (int)vertexs[1].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[2].X, (int)vertexs[2].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y);
				WndAPI.MoveToEx(hRIntPtrc, (int)vertexs[3].X, (int)vertexs[3].Y,0);
				WndAPI.LineTo(hRIntPtrc, (int)vertexs[0].X, (int)vertexs[0].Y);
				
				_bFirstMove = false;
			}	
			WndAPI.SetROP2(hRIntPtrc, nmodeOld);
			WndAPI.SetBkMode(hRIntPtrc,nModeOld1);
			WndAPI.SelectObject(hRIntPtrc, hgdiObj1);
			g.ReleaseHdc(hRIntPtrc);
			WndAPI.DeleteObject(hgdiObj);
			GC.Collect();
		}
		/// <summary>
		/// 移动完成后执行
		/// </summary>
		/// <param name="cx">横坐标改变量</param>
		/// <param name="cy">纵坐标改变量</param>
		/// <param name="nHitTest">控制点ID</param>
		/// <param name="key">按下的按键</param>
		public override void EndSize(int cx, int cy, int nHitTest, Keys key)
		{
			// Every branch changes the stored height, since the bar length comes from the data. At
			// 90 and 270, the left and right handles resize it because the element is turned.
			if((nHitTest == 5) 
				|| ((nHitTest == 1 || nHitTest == 2) && (Angle == 0 || Angle==180)))
			{
				if(_fHeight-cy < 16) 
				{					
					// When the top is dragged too far, the top moves so the bottom stays put and
					// the height becomes 16: height 60 with cy 50 moves Y by 44.
					_pfPosition.Y += _fHeight-16;
					Height = 16;
				}					
				else
				{					
					_pfPosition.Y +=cy;
					Height -= cy;					
				}
			}
			else if((nHitTest == 6)
				|| ((nHitTest == 3 || nHitTest == 2) && (Angle == 90 || Angle==270)))
			{
				if(_fHeight+cx < 16) 
				{
					Height = 16;
				}						
				else					
				{
					Height +=cx;
				}			
			}
			else if((nHitTest == 7) 
				|| ((nHitTest == 3 || nHitTest == 4) && (Angle == 0 || Angle==180)))
			{
				if(_fHeight+cy < 16) 
				{
					Height = 16;
				}					
				else
				{									
					Height +=cy;
				}				
			}
			else if((nHitTest == 8) 
				|| ((nHitTest == 1 || nHitTest == 4) && (Angle == 90 || Angle==270)))
			{
				if(_fHeight-cx < 16)
				{
					_pfPosition.X += _fHeight-16;
					Height = 16;
				}					
				else
				{
					_pfPosition.X +=cx;
					Height -= cx;
				}
			}
			
			// Any resize ends with the height capped at 60.
			Height = Math.Min(this.Height,60);
			_bFirstMove = true;
		}
		/// <summary>
		/// 获取图元占据的矩形区域
		/// </summary>
		/// <returns>返回图元占据的矩形区域</returns>
		public override Rectangle GetBound()
		{
			// An angle other than 0, 90, 180 or 270 leaves this empty, so the bound is a zero
			// rectangle.
			RectangleF rtBound = RectangleF.Empty;
			float bcSpace = _bcGenerator.GetSpacingWidth();
            // Spacing is kept out of the scaling: width 110 with spacing 10 at Module 2 gives (110
            // − 10) × 2 + 10 = 210.
            float barcodeWidth = _fWidth;
            if (bcSpace != 0)
                barcodeWidth -= bcSpace;
			if(this.Angle == 0 || this.Angle == 180)
			{
				rtBound = new RectangleF(_pfPosition.X,
					_pfPosition.Y,
					barcodeWidth*_fModule+bcSpace,
					_fHeight);
				if(_bcSymbology == BarCodeSet.BarCodeSymbology.PDF417)
				{
					BarCodeSet.PDF417Generator objGen = (BarCodeSet.PDF417Generator)_bcGenerator;
					// PDF417 height is Module times the generator's row count instead of _fHeight.
					rtBound.Height = _fModule * objGen.Rows;
				}
				rtBound.Height = rtBound.Height+PaddingSetup.Top+PaddingSetup.Bottom;
				
				if( _bHasPadding )
				{
					rtBound.Width += PaddingSetup.Left + PaddingSetup.Right;
				}
			}
			else if(this.Angle == 90 || this.Angle == 270)
			{
				// At 90 and 270 the sides are swapped: the bar height becomes the width and the
				// bar length becomes the height.
				rtBound = new RectangleF(_pfPosition.X,
					_pfPosition.Y,
					this._fHeight,
					barcodeWidth*_fModule+bcSpace);
				if(_bcSymbology == BarCodeSet.BarCodeSymbology.PDF417)
				{
					BarCodeSet.PDF417Generator objGen = (BarCodeSet.PDF417Generator)_bcGenerator;
					rtBound.Width = _fModule * objGen.Rows;
				}
				rtBound.Width = rtBound.Width+this.PaddingSetup.Top+PaddingSetup.Bottom;
				
				if( _bHasPadding )
				{
					rtBound.Height += PaddingSetup.Left + PaddingSetup.Right;
				}
			}
			return Rectangle.Round(rtBound);
		}

		/// <summary>
		/// 序列化对象后需要调用此方法重新设置私有变量
		/// </summary>
		public override void OnReload()
		{
			// The PDF417 values are saved first, because GetBarCodeGenerator overwrites them with
			// the new generator's defaults.
			bool bTruncateSymbol = _bTruncateSymbol;
			BarCodeSet.PDF417CompactionMode cmCompactionMode = _cmCompactionMode;
			BarCodeSet.ErrorCorrectionLevel eclErrorCorrectionLevel = _eclErrorCorrectionLevel;
			int nColumns = _nColumns;
			int nRows = _nRows;
			float fYToXRatio = _fYToXRatio;
			_bcGenerator = GetBarCodeGenerator(_bcSymbology);
			if(_bcSymbology == BarCodeSet.BarCodeSymbology.Codabar)
			{
				((BarCodeSet.CodabarGenerator)_bcGenerator).StartStopPair = _startStopPair;
			}
			else if(_bcSymbology == BarCodeSet.BarCodeSymbology.PDF417)
			{
				BarCodeSet.PDF417Generator objPDF417 = (BarCodeSet.PDF417Generator)_bcGenerator;
				// Saved values go back into both the field and the generator directly, without the
				// clamping that the property setters apply.
				objPDF417.TruncateSymbol = _bTruncateSymbol = bTruncateSymbol;
				objPDF417.CompactionMode = _cmCompactionMode = cmCompactionMode;
				objPDF417.ErrorCorrectionLevel = _eclErrorCorrectionLevel = eclErrorCorrectionLevel;
				objPDF417.Columns = _nColumns = nColumns;
				objPDF417.Rows = _nRows = nRows;
				objPDF417.YToXRatio = _fYToXRatio = fYToXRatio;
			}

			// The non-serialized StringFormat and the derived text, pattern and width are rebuilt
			// last, after the generator exists.
			_stringFormat = GetStringFormat(_textAlignment);
			PrepareDatas();
		}
		#endregion	
		
	}
}
