/*
 * Holds the editing state of a text object and its formatting properties, and builds, copies and
 * draws it. The bold, character-spacing and text-effect setters apply a change to a copy first,
 * which is the trial. They measure that copy against the page's valid width and the 389 limit, and
 * report to RowItem.adddelegate. Only after that do they apply the change to this object, re-place
 * it with EndDrag and repaint the page. The other style setters change the current font and then
 * the sorted selection without a size check. Draw paints every paragraph through GDIDraw, then
 * draws a dashed box around each range in _lsSNRange.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using SP_Editor;

namespace MyGraphics
{
	public partial class GText : GBase
	{
		/// <summary>
		/// Parent panel given to the constructors and handed on to CaretManager; Copy builds its
		/// instance with null here.
		/// </summary>
		[NonSerialized]
		private Panel		_pnlParent = null;
		
		private int			_insertCurrentPage = 0;  //记录插入的当前页
		
		/// <summary>
		/// _pfPageOffset, _sfPageMargin and _sfPageValidSize, less _ptTopLeft, feed the centering
		/// arithmetic passed to EndDrag. _sfPageValidSize.Width is also the limit that trial copies
		/// are measured against.
		/// </summary>
		private PointF		_pfPageOffset = PointF.Empty;
		
		/// <summary>
		/// Center re-centers both axes after a formatting change, and Left puts x at 0 and centers
		/// only y. Any other value skips the EndDrag call.
		/// </summary>
		private TextAlign	_ntextalign = TextAlign.Center;
		private SizeF		_sfPageMargin = SizeF.Empty;
		private SizeF		_sfPageValidSize = SizeF.Empty;
		private Point		_ptTopLeft = new Point(0,0);
		private bool _ismoveSit =false;
		
		[NonSerialized]
		private TFont		_tfCurrentFont = null;
		/// <summary>
		/// When true, the bold, spacing and effect setters skip the trial copy and every width
		/// check, and apply the change straight to this object.
		/// </summary>
		[NonSerialized]
		private bool		_bAutoTruncation = false;
		
		private bool        _isitalic = false;
		
        /// <summary>
        /// Set true when a bold change is rejected because adddelegate returned 0, and false when
        /// bold is set with no selection. Copy carries it over together with _isitalic.
        /// </summary>
        private bool        _isbold = false;
		public  List<UpdateRange>          _lsSNRange = new List<UpdateRange>();//新增:格式最少一个字符 表示标记字符存储

	/// <summary>
	/// Copied into the caret manager at construction and into every copy. The
	/// Escapement900_0rientation2700 type turns on the extra per-character height check in
	/// FontBold.
	/// </summary>
	public bool				_bVerticalText = false;
	public VerticalTextType _verticalType = VerticalTextType.Escapement2700_Orientation2700;

	[NonSerialized]
	private FontCallBackHandler		_fontCallBack = null;
	[NonSerialized]
	private SelectionChangedCallBackHandler _selectionChangedCallBack = null;
	[NonSerialized]
	private UndoRedoCallBackHandler _undoRedoCallBack = null;
	[NonSerialized]
	private bool			_bFocused = false;
	/// <summary>
	/// Characters name their font by FontIndex into this list, which is resolved through GetFont.
	/// Each constructor seeds it, so its order decides which index each font gets.
	/// </summary>
	private List<TFont>	_fontSet = new List<TFont>();
	/// <summary>
	/// Never empty after construction: each constructor adds at least one paragraph, and Copy
	/// refills its list from the source.
	/// </summary>
	private List<ParagraphItem> _paragraphItems = new List<ParagraphItem>();
	[NonSerialized]
	private CaretManager	_cmCaret = null;
	[NonSerialized]
	private FontCharacter	_fcMain = new FontCharacter("黑体", 10F);
	[NonSerialized]
	public CharIndex		_ciCurrent = new CharIndex();
	[NonSerialized]
	private Rectangle		_rtClip = new Rectangle();
	[NonSerialized]
	private UpdatingMode	_updatingMode = UpdatingMode.Normal;
	[NonSerialized]
	private UpdateRange		_urInvalidateRange = new UpdateRange();
	/// <summary>
	/// The setters test it with IsEmpty and pass Sorted() on, so a selection dragged backwards is
	/// normalised before formatting. Draw hands the same object to GDIDraw.
	/// </summary>
	[NonSerialized]
	public UpdateRange		_urSelectedRange = new UpdateRange();
	[NonSerialized]
	private bool			_bActivity = false;
	[NonSerialized]
	private bool			_bMouseMoved = false;
	[NonSerialized]
	private TextJobModes	_tjCurrentJob = TextJobModes.SelectingChar;
	[NonSerialized]
	private Cursor			_crsSelectRow = null;
	[NonSerialized]
	private Cursor			_crsDrag = null;
	[NonSerialized]
	private Cursor			_crsVertical = null;
	[NonSerialized]
	private ScrollHandler	_ScrollCallBack = null;
	[NonSerialized]
	private bool			_bParagraphHeightChanged = false;
	[NonSerialized]
	private bool			_bParagraphsUnited = false;
	[NonSerialized]
	private Rectangle		_rtDestMark = Rectangle.Empty;
	[NonSerialized]
	private CharIndex		_ciDestIndex = new CharIndex();
	[NonSerialized]
	private bool			_bCompositing = false;
	/// <summary>
	/// Released through WndAPI.DeleteObject in Dispose, cast to IntPtr.
	/// </summary>
	[NonSerialized]
	private UInt32			_hZALVERO = 0;
	[NonSerialized]
	private int				_nCompositionWindowTop = 0;
	/// <summary>
	/// Undo and redo job lists. They are not serialized, and Copy does not carry them.
	/// </summary>
	[NonSerialized]
	private List<JobRecord>	_lsJobRecordUndo = new List<JobRecord>();
	[NonSerialized]
	private List<JobRecord>	_lsJobRecordRedo = new List<JobRecord>();
	[NonSerialized]
	private bool			_bInvalidateAll = false;
	/// <summary>
	/// Picks the exception text. The size checks throw only for Chinese or English, so with any
	/// other value they fall through and the change goes ahead.
	/// </summary>
	[NonSerialized]
	private LanguageDef		_ldLanguage = LanguageDef.English;

        //设置文字粗体
        public bool FontBold
        {
            // Reports the current typing font, not the state of the selected characters.
            get
            {
                return _tfCurrentFont.Bold;
            }
            set
            {
                // With no selection only the typing font changes (see the else branch). A
                // selection runs the trial, applies the change and re-places the object.
                if (!_urSelectedRange.IsEmpty())
                {
                    // 格式刷不检查 此处使用全局变量 仅用来区别IsFormetBrush
                    if (!_bAutoTruncation)
                    {
                        // Trial on a copy, so that the resulting width is known before this object
                        // is touched. Any throw below leaves this object as it was.
                        GText gtNew = (GText)this.Copy();
                        gtNew.SetFontBold(value, _urSelectedRange.Sorted());
                        int nBorder = FindRim(gtNew);//新增文字边框大小
                        // The copy is wider than the page's usable width. It is accepted only when
                        // auto-scaling is on for the current page and both the copy and the page
                        // width are within 389.
                        if (gtNew.Width>_sfPageValidSize.Width)
                        {
                            // Per-page flag, indexed by RowItem.currentpage; the value 1 allows
                            // the over-wide text to be reported for scaling instead of rejected.
                            if(RowItem.selectauto[RowItem.currentpage]==1)
                            {
                                //如果自动缩放设为不能超过正常位置
                            if (gtNew.Width < 389 && (float)(_sfPageValidSize.Width)<=389f)  //自动缩放时，用有效区域， 若太小（（0..y分页有效区域是246）要取自动缩放所需的长度
                            {
                                // In this branch the copy is already under 389, so its width goes
                                // to adddelegate and the bold change proceeds, whatever the return
                                // value.
                                if(gtNew.Width<389)
                                    RowItem.adddelegate(gtNew.Width);
                                else
                                {
                                    RowItem.adddelegate(1000);
                                    if(_ldLanguage == LanguageDef.Chinese)
                                    {
                                        throw(new Exception("设置粗体失败！内容超长！"));
                                    }
                                    else if(_ldLanguage == LanguageDef.English)
                                    {
                                        throw(new Exception("Set font bold failed! Segment length exceeds limit!"));
                                    }
                                
                                }
                            }
                            else
                            {
                                // Auto-scaling is on but the widths are out of range. 1000 is
                                // reported to adddelegate, then the change is refused.
                                RowItem.adddelegate(1000);
                                if(_ldLanguage == LanguageDef.Chinese)
                                {
                                    throw(new Exception("设置粗体失败！内容超长！"));
                                }
                                else if(_ldLanguage == LanguageDef.English)
                                {
                                    throw(new Exception("Set font bold failed! Segment length exceeds limit!"));
                                }
                            }
                            }
                            else
                            {
                                // Auto-scaling is off for this page: the change is refused without
                                // calling adddelegate.
                                if(_ldLanguage == LanguageDef.Chinese)
                                {
                                    throw(new Exception("设置粗体失败！内容超长！"));
                                }
                                else if(_ldLanguage == LanguageDef.English)
                                {
                                    throw(new Exception("Set font bold failed! Segment length exceeds limit!"));
                                }
                            }
                        }
                        else
                        {
                            //自动调整文字长度
                            if(gtNew.Width < 389)
                            {
                                // The copy fits the page. If adddelegate returns 0 for its width,
                                // the copy is released and _isbold is set. The setter then returns
                                // without changing this object's font or selection.
                                if(0 == RowItem.adddelegate(gtNew.Width))
                                { 
                                    gtNew.Dispose();
                                    gtNew = null;
                                    GC.Collect();
	  _isbold = true;
                                    return;
                                }
                            }
                            else
                            {
                                // Fits the page width but is 389 or wider: 1000 is reported and
                                // the change is refused.
                                RowItem.adddelegate(1000);
                                if(_ldLanguage == LanguageDef.Chinese)
                                {
                                    throw(new Exception("设置粗体失败！内容超长！"));
                                }
                                else if(_ldLanguage == LanguageDef.English)
                                {
                                    throw(new Exception("Set font bold failed! Segment length exceeds limit!"));
                                }                        
                            }
                        }

                        // Only this vertical type gets a second, height-based check on the trial
                        // copy.
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            // Chooses the GetCharExternABCWidth column: 1 for upright and 2 when
                            // the typing font is italic. Column 0 is not used here.
                            int nFlag = 1;
                            if (FontItalic) nFlag = 2;
                        // j counts paragraphs of the copy from the lower selected paragraph
                        // index, one more than the difference between the selection's paragraph
                        // indexes, and each is checked on its first row only.
                        int number = Math.Abs(_urSelectedRange.EndParagraphIndex - _urSelectedRange.StartParagraphIndex);
                        int firstParagraph = Math.Min(_urSelectedRange.StartParagraphIndex, _urSelectedRange.EndParagraphIndex);
                            for (int j = firstParagraph; j <= firstParagraph + number; j++)
                            {
                                int n = gtNew.paragraphitem[j]._rowItems[0].ExtentWidth;
                                // Count of characters checked on each paragraph's first row. With
                                // StartSubIndex 5 and EndSubIndex 2 it is 3, and either branch
                                // below checks indexes 3, 4 and 5, the ones after the lower index
                                // up to the higher.
                                int subNumber = Math.Abs(_urSelectedRange.EndSubIndex - _urSelectedRange.StartSubIndex);
                                if (_urSelectedRange.StartSubIndex > _urSelectedRange.EndSubIndex) // 选择方向从前往后拉
                                {
                                    for (int i = 0; i < subNumber; i++)
                                    {
                                        // Table width for the character's font size, plus the
                                        // baseline Y of the selection end row, less 5/2 of its
                                        // descent and less the copy's top. If that exceeds the
                                        // copy's height, the character would overflow and the
                                        // change is refused.
                                        if (GetCharExternABCWidth((int)gtNew.GetFont(gtNew.paragraphitem[j]._rowItems[0]._charItems[_urSelectedRange.EndSubIndex + 1 + i].FontIndex).FontSize, nFlag) + gtNew.GetRowBaseLine(_urSelectedRange.EndIndex).Y - gtNew.GetOnlyDescent(_urSelectedRange.EndIndex) * 5 / 2 - gtNew.Position.Y > gtNew.Height)
                                        {
                                            if (_ldLanguage == LanguageDef.Chinese)
                                            {
                                                throw (new Exception("设置粗体失败！内容超高！"));
                                            }
                                            else if (_ldLanguage == LanguageDef.English)
                                            {
                                                throw (new Exception("Set font bold failed! Character size exceeds limit!"));
                                            }

                                           
                                        }
                                    }
                                }
                                else // 选择方向从后往前拉
                                {
                                    for (int i = 0; i < subNumber; i++)
                                    {
                                        // Same test for a selection dragged forwards, measured
                                        // from the start index row.
                                        if (GetCharExternABCWidth((int)gtNew.GetFont(gtNew.paragraphitem[j]._rowItems[0]._charItems[_urSelectedRange.StartSubIndex + 1 + i].FontIndex).FontSize, nFlag) + gtNew.GetRowBaseLine(_urSelectedRange.StartIndex).Y - gtNew.GetOnlyDescent(_urSelectedRange.StartIndex) * 5 / 2 - gtNew.Position.Y > gtNew.Height)
                                        {
                                            if (_ldLanguage == LanguageDef.Chinese)
                                            {
                                                throw (new Exception("设置粗体失败！内容超高！"));
                                            }
                                            else if (_ldLanguage == LanguageDef.English)
                                            {
                                                throw (new Exception("Set font bold failed! Character size exceeds limit!"));
                                            }
                                           
                                        }
                                    }
                                }   

                            }
                        }
                        // The trial copy passed both checks. It is freed, which releases its font
                        // and handle, before the real change is applied to this object.
                        gtNew.Dispose();
                        gtNew = null;
                        GC.Collect();
                    }
                    // The typing font is updated first so that new input matches; then the sorted
                    // selection is reformatted.
                    _tfCurrentFont.Bold = value;
                    SetFontBold(value, _urSelectedRange.Sorted());
                    // Formatting can change the width, so the object is moved back to the page
                    // center.
                    if (_ntextalign == TextAlign.Center)
                    {
                        //双线的特殊处理
                        //双线的时候X方向的偏移值，文件打开的时候因为paragraphitem[0]和paragraphitem[1]因为区域值相同已经处理过了
                        if (isDline)
                        {
                            // _ptTopLeft.X cancels out, leaving each line's shift to its own
                            // centered x. With offset 0, margin 20, usable width 300, line width
                            // 100 and line x 50, the shift is 20+100+0.5-50 = 70.5, truncated to
                            // 70.
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        // Centered x = page offset + margin + (usable width - text width)/2 + 0.5
                        // - _ptTopLeft.X. For 10 + 20 + (300-100)/2 + 0.5 - 0 that is 130.5, cast
                        // to 130. The y coordinate is built the same way from the heights.
                        EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                    }
                    else if (_ntextalign == TextAlign.Left)
                    {
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] = 0;
                            doublelineOffsetWidth[1] = 0;
                        }
                        // Left alignment clears both line shifts and passes x 0; y stays
                        // vertically centered.
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
                    }
                    // Repaints the page so that the new layout shows.
                    InvalidatePage();
                }
                else
                {
                    // No selection: only the typing font changes, and no size check runs.
                    _tfCurrentFont.Bold = value;
	_isbold =false;
                }
            }
        }

        //设置文字下划线是否显示
        public bool FontUnderLine
        {
            get
            {
                return _tfCurrentFont.UnderLine;
            }
			set
			{
				// The typing font is changed before the selection test, so it changes even with
				// nothing selected. This setter does no trial size check.
				_tfCurrentFont.UnderLine = value;

				if(_urSelectedRange.IsEmpty())
					return;

				SetFontUnderLine(value, _urSelectedRange.Sorted());
			}
		}

        //设置文字描边显示
        public bool FontRim
        {
            get
            {
                return _tfCurrentFont.Rim;
            }
            set
            {
                _tfCurrentFont.Rim = value;

                if(_urSelectedRange.IsEmpty())
                    return;

                SetFontRim(value, _urSelectedRange.Sorted());
            }
        }

		//设置文字上角标显示
		public bool FontSuperscript
		{
			get
			{
				return _tfCurrentFont.Superscript;
			}
		        set
		        {
				_tfCurrentFont.Superscript = value;

				if(_urSelectedRange.IsEmpty())
				    return;
				// Errors from applying superscript are shown in a message box and not rethrown.
				// The typing font keeps the new value even if the selection was not changed.
				try
				{
					SetFontSuperscript(value, _urSelectedRange.Sorted());
				}
				catch(Exception e)
				{
					MessageBox.Show(e.Message);
				}
		        }
		}

		//设置文字下角标显示
		public bool FontSubscript
		{
			get
			{
				return _tfCurrentFont.Subscript;
			}
			set
			{
				_tfCurrentFont.Subscript = value;

				if(_urSelectedRange.IsEmpty())
					return;
				// Same handling as superscript: the error is shown and swallowed after the typing
				// font has changed.
				try
				{
					SetFontSubscript(value, _urSelectedRange.Sorted());
				}
				catch(Exception e)
				{
					MessageBox.Show(e.Message);
				}
			}
		}

		//获取是否显示文字阴影
		public bool FontShading
		{
			get
			{
				return _tfCurrentFont.Shading;
			}
		}

		//获取文字阴影样式
		public WndAPI.HatchStyles FontShadingStyle
		{
			get
			{
				return _tfCurrentFont.ShadingStyle;
			}
		}

		//设置文字间距的显示
		public float TextJustification
		{
			get
			{
				// Reports the typing font's spacing, not the selection's.
				return _tfCurrentFont.TextJustification;
			}
			set
			{
				if (!_urSelectedRange.IsEmpty())
				{
					if (!_bAutoTruncation)
					{
						// Same trial-copy sequence as FontBold, without the vertical height check
						// and without setting _isbold on the adddelegate-0 return.
						GText gtNew = (GText)this.Copy();
						gtNew.SetTextJustification(value, _urSelectedRange.Sorted());
						if (gtNew.Width > _sfPageValidSize.Width)
						{
							if (RowItem.selectauto[RowItem.currentpage] == 1)
							{
								//如果自动缩放设为不能超过正常位置
								if (gtNew.Width < 389 && (float)(_sfPageValidSize.Width) <= 389f)  //自动缩放时，用有效区域， 若太小（（0..y分页有效区域是246）要取自动缩放所需的长度
								{
									if (gtNew.Width < 389)
										RowItem.adddelegate(gtNew.Width);
									else
									{
										RowItem.adddelegate(1000);
										if (_ldLanguage == LanguageDef.Chinese)
										{
											throw (new Exception("设置字符间隔失败！内容超长！"));
										}
										else if (_ldLanguage == LanguageDef.English)
										{
											throw (new Exception("Set character spacing failed! Segment length exceeds limit!"));
										}

									}
								}
								else
								{
									RowItem.adddelegate(1000);
									if (_ldLanguage == LanguageDef.Chinese)
									{
										throw (new Exception("设置字符间隔失败！内容超长！"));
									}
									else if (_ldLanguage == LanguageDef.English)
									{
										throw (new Exception("Set character spacing failed! Segment length exceeds limit!"));
									}
								}
							}
							else
							{
								if (_ldLanguage == LanguageDef.Chinese)
								{
									throw (new Exception("设置字符间隔失败！内容超长！"));
								}
								else if (_ldLanguage == LanguageDef.English)
								{
									throw (new Exception("Set character spacing failed! Segment length exceeds limit!"));
								}
							}
						}
						else
						{
							//自动调整文字长度
							if (gtNew.Width < 389)
							{
								// The copy fits, and adddelegate returned 0: the spacing change is
								// dropped and nothing on this object changes.
								if (0 == RowItem.adddelegate(gtNew.Width))
								{
									gtNew.Dispose();
									gtNew = null;
									GC.Collect();
									return;
								}
							}
							else
							{
								RowItem.adddelegate(1000);
								if (_ldLanguage == LanguageDef.Chinese)
								{
									throw (new Exception("设置字符间隔失败！内容超长！"));
								}
								else if (_ldLanguage == LanguageDef.English)
								{
									throw (new Exception("Set character spacing failed! Segment length exceeds limit!"));
								}
							}

						}
						gtNew.Dispose();
						gtNew = null;
						GC.Collect();
					}
					_tfCurrentFont.TextJustification = value;
					SetTextJustification(value, _urSelectedRange.Sorted());
					if (_ntextalign == TextAlign.Center)
					{
						//双线的特殊处理
						//双线的时候X方向的偏移值，文件打开的时候因为paragraphitem[0]和paragraphitem[1]因为区域值相同已经处理过了
						if (isDline)
						{
							doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
							doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
						}
						EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
					}
					else if (_ntextalign == TextAlign.Left)
					{
						if (isDline)
						{
							doublelineOffsetWidth[0] = 0;
							doublelineOffsetWidth[1] = 0;
						}
						EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
					}
					InvalidatePage();
				}
				else
				{
					_tfCurrentFont.TextJustification = value;
				}
			}
		}

		//获取文字特效
		public TextEffect TextEffect
		{
			get
			{
				return _tfCurrentFont.Effect;
			}
			set
			{
				if (!_urSelectedRange.IsEmpty())
				{
					if (!_bAutoTruncation)
					{
						// Trial copy for the effect change, checked against the same width rules
						// as bold and spacing.
						GText gtNew = (GText)this.Copy();
						gtNew.SetTextEffect(value, _urSelectedRange.Sorted());
						int nBorder = FindRim(gtNew);
						if (gtNew.Width > _sfPageValidSize.Width)
						{
							if (RowItem.selectauto[RowItem.currentpage] == 1)
							{
								if (gtNew.Width < 389 && (float)(_sfPageValidSize.Width) <= 389f)
								{
									if (gtNew.Width < 389)
										RowItem.adddelegate(gtNew.Width);
									else
									{
										RowItem.adddelegate(1000);
										if (_ldLanguage == LanguageDef.Chinese)
										{
											throw (new Exception("设置文字特效失败！内容超长！"));
										}
										else if (_ldLanguage == LanguageDef.English)
										{
											throw (new Exception("Set text effect failed! Segment length exceeds limit!"));
										}
									}
								}
								else
								{
									RowItem.adddelegate(1000);
									if (_ldLanguage == LanguageDef.Chinese)
									{
										throw (new Exception("设置文字特效失败！内容超长！"));
									}
									else if (_ldLanguage == LanguageDef.English)
									{
										throw (new Exception("Set text effect failed! Segment length exceeds limit!"));
									}
								}
							}
							else
							{
								if (_ldLanguage == LanguageDef.Chinese)
								{
									throw (new Exception("设置文字特效失败！内容超长！"));
								}
								else if (_ldLanguage == LanguageDef.English)
								{
									throw (new Exception("Set text effect failed! Segment length exceeds limit!"));
								}
							}
						}
						else
						{
							//自动调整文字长度
							if (gtNew.Width < 389)
							{
								// The effect is abandoned when adddelegate returns 0 for the
								// copy's width.
								if (0 == RowItem.adddelegate(gtNew.Width))
								{
									gtNew.Dispose();
									gtNew = null;
									GC.Collect();
									return;
								}
							}
							else
							{
								RowItem.adddelegate(1000);
								if (_ldLanguage == LanguageDef.Chinese)
								{
									throw (new Exception("设置文字特效失败！内容超长！"));
								}
								else if (_ldLanguage == LanguageDef.English)
								{
									throw (new Exception("Set text effect failed! Segment length exceeds limit!"));
								}
							}
						}
						gtNew.Dispose();
						gtNew = null;
						GC.Collect();
					}
					// Typing font first, then the sorted selection, then re-placement and repaint,
					// in the same order as FontBold.
					_tfCurrentFont.Effect = value;
					SetTextEffect(value, _urSelectedRange.Sorted());
					if (_ntextalign == TextAlign.Center)
					{
						//双线的特殊处理
						//双线的时候X方向的偏移值，文件打开的时候因为paragraphitem[0]和paragraphitem[1]因为区域值相同已经处理过了
						if (isDline)
						{
							doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
							doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
						}
						EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5f - _ptTopLeft.Y + 0.5f));
					}
					else if (_ntextalign == TextAlign.Left)
					{
						if (isDline)
						{
							doublelineOffsetWidth[0] = 0;
							doublelineOffsetWidth[1] = 0;
						}
						EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5f - _ptTopLeft.Y + 0.5f));
					}
					InvalidatePage();
				}
				else
				{
					_tfCurrentFont.Effect = value;
				}
			}
		}

		//获取是否为垂直文本
		public bool VerticalText
		{
			get
			{
				return _bVerticalText;
			}
		}

		//获取垂直文字的形式
		public VerticalTextType VerticalType
		{
			get
			{
				return _verticalType;
			}
		}

		//获取文本的长度
		public int Length
		{
			get
			{
				// Total character count, summed over the paragraphs' Length values. It is 0 only
				// if every paragraph is empty.
				int nLen = 0;

				foreach (ParagraphItem pItem in _paragraphItems)
				{
					nLen += pItem.Length;
				}

				return nLen;
			}
		}

		//回调函数集定义为属性值
		#region CallBacks
		public FontCallBackHandler FontCallBack
		{
			// The callbacks are write-only and not serialized, so a deserialized or copied object
			// has none until they are set again.
			set{_fontCallBack = value;}
		}
		public SelectionChangedCallBackHandler SelectionChangedCallBack
		{
			set{_selectionChangedCallBack = value;}
		}
		public UndoRedoCallBackHandler UndoRedoCallBack
		{
			set{_undoRedoCallBack = value;}
		}
		#endregion

		//获取或设置当前焦点是否在文本上
		public bool Focused
		{
			get{return _bFocused;}
			// A plain flag with no side effects; setting it does not move or show the caret.
			set{_bFocused = value;}
		}

		//获取字符集中的字体
		public List<TFont> LSfontSet
		{
			get{return _fontSet;}
		}

		//获取段落的行数
		public int RowCount
		{
			// Returns the number of paragraphs, not the number of layout rows inside them.
			get{return _paragraphItems.Count;}
		}

		//当前字符索引
		public CharIndex CurrentIndex
		{
			get{return _ciCurrent;}
		}

		//滚动回调函数定义属性在attribute中调用
		public ScrollHandler ScrollCallBack
		{
			set{_ScrollCallBack = value;}
		}

		//判断是英文还是中文
		public LanguageDef Language
		{
			get
			{
				return _ldLanguage;
			}
			set
			{
				_ldLanguage = value;
			}
		}

		private bool _isInportDobline = false;
		bool isDoubleLine = false;  //传入段落时的标识，不为空则为新加载段落
		public int[] doublelineOffsetWidth = new int[2];  //新增加的：列表：双线偏移量（修改linerow时记录宽偏移量）
        /// <summary>
        /// TGTextBox初始化
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="ptTopLeft"></param>
		public GText(Panel parent, Point ptTopLeft)
		{			
			// Empty text object: one font in the set and one paragraph at ptTopLeft, both added by
			// Initialize.
			_nID = ObjectIDs.Text;

			_pnlParent = parent;
			_ptTopLeft = ptTopLeft;

			_tfCurrentFont = new TFont("黑体", 10.5F);
			
			// A copy goes into the set, so later changes to the typing font do not change font 0.
			_fontSet.Add(_tfCurrentFont.Copy());
			Initialize();
		}

		//按字号和类型获取字符的外延宽度
		public int GetCharExternABCWidth(int ff, int type)
		{
			// Fixed widths looked up by style column (0, 1 or 2) and font size. A size not in the
			// table gets the column's default, and a column outside 0 to 2 keeps 23. Example: size
			// 18 in column 1 gives 14.
			int nWidth = 23;

			switch (type)
			{
				case 0:
					switch (ff)
					{
						case 22: nWidth = 22; break;
						case 18: nWidth = 17; break;
						case 16: nWidth = 15; break;
						case 11: nWidth = 11; break;
						case 10: nWidth = 9; break;
						case 7: nWidth = 5; break;
						case 5: nWidth = 5; break;
						default: nWidth = 22; break;
					}
					break;
				case 1:
					switch (ff)
					{
						case 22: nWidth = 17; break;
						case 18: nWidth = 14; break;
						case 16: nWidth = 12; break;
						case 11: nWidth = 8; break;
						case 10: nWidth = 8; break;
						case 7: nWidth = 6; break;
						case 5: nWidth = 4; break;
						default: nWidth = 17; break;
					}
					break;
				case 2:
					switch (ff)
					{
						case 22: nWidth = 23; break;
						case 18: nWidth = 18; break;
						case 16: nWidth = 16; break;
						case 11: nWidth = 11; break;
						case 10: nWidth = 9; break;
						case 7: nWidth = 6; break;
						case 5: nWidth = 5; break;
						default: nWidth = 23; break;
					}
					break;
			}

			return nWidth;
		}

        /// <summary>
        /// 文本框构造函数
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="ptTopLeft"></param>
        /// <param name="tf"></param>
		public GText(Panel parent, Point ptTopLeft, TFont tf)
		{
			// Puts the default font at index 0 and a copy of tf at index 1, so text typed in tf
			// refers to index 1.
			_nID = ObjectIDs.Text;
			_pnlParent = parent;
			_ptTopLeft = ptTopLeft;
			_fontSet.Add(new TFont("黑体", 10.5F));
			_tfCurrentFont = tf.Copy();
			_fontSet.Add(_tfCurrentFont.Copy());
			Initialize();
		    
		}

		/// <summary>
		/// Builds nRowCnt empty paragraphs without calling Initialize, so it repeats Initialize's
		/// caret and cursor setup itself.
		/// </summary>
		public GText(Panel parent, Point ptTopLeft, TFont tf, int nRowCnt)
		{
			_nID = ObjectIDs.Text;
			_pnlParent = parent;
			_ptTopLeft = ptTopLeft;
			_tfCurrentFont = tf.Copy();
			_fontSet.Add(_tfCurrentFont.Copy());
			
			_cmCaret = new CaretManager(_pnlParent);
			_cmCaret.VerticalText = _bVerticalText;
			_cmCaret.VerticalType = _verticalType;
			Point ptRowBaseLine = _ptTopLeft;

			// A count of zero or below still yields one paragraph, keeping _paragraphItems
			// non-empty.
			nRowCnt = Math.Max(1, nRowCnt);
			for(int i = 0; i < nRowCnt; i++)
			{
				ParagraphItem item = new ParagraphItem(this, ptRowBaseLine);
				_paragraphItems.Add(item);
				// Each paragraph starts directly below the previous one: with heights of 20 and a
				// top of 0, the paragraphs start at y 0, 20, 40.
				ptRowBaseLine.Y += item.Height;
			}
			
			_ciCurrent.SubIndex = -1;
			
			try
			{
				// Cursors load from embedded resources by name. A failure triggers GC.Collect and
				// one retry, and a second failure is swallowed, leaving the cursors null.
				_crsSelectRow = new Cursor(GetType(),
					"TextEditor.crsTextSelectRow.cur");
				_crsDrag = new Cursor(GetType(),
					"TextEditor.crsTextDrag.cur");
				_crsVertical = new Cursor(GetType(),
					"TextEditor.crsTextVertical.cur");
			}
			catch
			{
				GC.Collect();
				try
				{
					_crsSelectRow = new Cursor(GetType(),
						"TextEditor.crsTextSelectRow.cur");
					_crsDrag = new Cursor(GetType(),
						"TextEditor.crsTextDrag.cur");
					_crsVertical = new Cursor(GetType(),
						"TextEditor.crsTextVertical.cur");
				}
				catch
				{
				}
			}
			
		}

		/// <summary>
		/// The finalizer is empty: the font and the native handle are freed only when Dispose is
		/// called.
		/// </summary>
		~GText()
		{
			
		}

		//释放字体
		public void Dispose()
		{
			// Frees the main font character and the handle held in _hZALVERO. The size checks call
			// this on their trial copies before GC.Collect.
			_fcMain.Dispose();
			WndAPI.DeleteObject((IntPtr)_hZALVERO);
		}
		
		//对长度进行初始化处理
		private void Initialize()
		{
			// The caret copies the vertical settings current at construction; later changes to the
			// fields do not reach it here.
			_cmCaret = new CaretManager(_pnlParent);
			_cmCaret.VerticalText = _bVerticalText;
			_cmCaret.VerticalType = _verticalType;
			// The one starting paragraph is placed at the object's top-left point.
			ParagraphItem item = new ParagraphItem(this, _ptTopLeft);
			_paragraphItems.Add(item);
			_ciCurrent.SubIndex = -1;
			
			try
			{
				_crsSelectRow = new Cursor(GetType(),
					"TextEditor.crsTextSelectRow.cur");
				_crsDrag = new Cursor(GetType(),
					"TextEditor.crsTextDrag.cur");
				_crsVertical = new Cursor(GetType(),
					"TextEditor.crsTextVertical.cur");
			}
			catch
			{
				GC.Collect();
				try
				{
					_crsSelectRow = new Cursor(GetType(),
						"TextEditor.crsTextSelectRow.cur");
					_crsDrag = new Cursor(GetType(),
						"TextEditor.crsTextDrag.cur");
					_crsVertical = new Cursor(GetType(),
						"TextEditor.crsTextVertical.cur");
				}
				catch
				{
				}
			}

			
		}

		//拷贝属性
		public override GBase Copy()
		{
			// Locks on this instance, as Draw does, so that a copy is not taken while drawing is
			// in progress.
			lock (this)
			{
				// The new instance builds its own default font and paragraph through Initialize;
				// both lists are cleared below before the source's contents go in.
				GText gtNew = new GText(null, _ptTopLeft);

				gtNew._bVerticalText = _bVerticalText;
				gtNew._verticalType = _verticalType;
				gtNew._fontSet.Clear();

				foreach (TFont tf in _fontSet)
				{
					gtNew._fontSet.Add(tf.Copy());
					
				}
				gtNew._paragraphItems.Clear();

				foreach (ParagraphItem pItem in _paragraphItems)
				{
					// Each paragraph is copied against gtNew, so the copies belong to the new
					// object and not to this one.
					gtNew._paragraphItems.Add(pItem.Copy(gtNew));
				}

				foreach (UpdateRange ur in _lsSNRange)
				{
					gtNew._lsSNRange.Add(ur.Copy());
				}
				// Only layout, fonts, marked ranges and the two style flags carry over. Selection,
				// caret position, undo lists, callbacks and alignment fields keep their
				// constructor defaults.
				gtNew.IsSelected = false;
				gtNew._isitalic = _isitalic ;
	                     	gtNew._isbold = _isbold;
				return gtNew;
			}
		}
		
		/// <summary>
		/// Compares only the vertical settings, the font count and the paragraph count. Two objects
		/// with different text but equal counts return true.
		/// </summary>
		public bool MyEquals(GText gtx , GText gtx_b)
		{
			if(gtx.VerticalText != gtx_b.VerticalText || gtx.VerticalType != gtx_b.VerticalType)
				return false;
			if(gtx.LSfontSet.Count != gtx_b.LSfontSet.Count)
				return false;
			if(gtx.paragraphitem.Count != gtx_b.paragraphitem.Count)
				return false;
			
			return true;
		}

		public override void Draw(Rectangle Rect, Graphics g)
		{
			lock (this)
			{
				// The transform offsets are negated into a window origin. With OffsetX -200 and
				// zoom 2, x becomes (200/2 + 0.5) cast to int, which is 100.
				Point ptOld = new Point(-(int)g.Transform.OffsetX, -(int)g.Transform.OffsetY);
				if (_fZoom != 1.0f)
				{
					ptOld.X = (int)((float)ptOld.X / _fZoom + 0.5f);
					ptOld.Y = (int)((float)ptOld.Y / _fZoom + 0.5f);
				}
				GDIDraw gDraw = new GDIDraw(g, _tfCurrentFont.BaseFont, Rect);

				//矩阵的处理-Zoom过程
				gDraw.Zoom(_fZoom);
				// SetWindowOrgEx returns the previous origin, which is kept so it can be restored
				// after the paragraphs are drawn.
				ptOld = gDraw.SetWindowOrgEx(ptOld);

				gDraw.UpdatingMode = _updatingMode;
				gDraw.SelectedRange = _urSelectedRange;

				// Paragraphs paint in list order through the same GDIDraw, which already has the
				// zoom, mode and selection set.
				foreach (ParagraphItem pItem in _paragraphItems)
				{
					pItem.DrawParagraph(gDraw);
				}

				// The origin and zoom are reset before dispose, so later drawing on g is not left
				// shifted or scaled.
				gDraw.SetWindowOrgEx(ptOld);
				gDraw.Zoom(1.0f);
				gDraw.Dispose();

				//画特殊字符：开始和结束的方框
				DrawSNMark(g);

				// The clip rectangle is cleared after every paint.
				_rtClip = Rectangle.Empty;
			}
		}

		private void DrawSNMark(System.Drawing.Graphics g)  //类型特殊标记（将同一序号下的端点画虚线方框以示联系）
		{
			
			// With no marked ranges nothing is drawn and no pen is made.
			if (_lsSNRange.Count <= 0)
				return;
			Pen BasicPen = new Pen(Color.Black,1);
			BasicPen.DashStyle = DashStyle.Dash;
			RectangleF f;
			f = new RectangleF();
			foreach (UpdateRange ur in _lsSNRange)
			{
				
				// The box is inset 3 pixels from the top and bottom of the start paragraph, so its
				// height is the paragraph height less 6.
				f.Y = _paragraphItems[ur.StartParagraphIndex].Y + 3;
				// The left edge is the character after StartIndex, so the character at the start
				// index itself lies outside the box.
				f.X  = GetCharItem(GetNextCharIndex(ur.StartIndex)).X;
				
				f.Height = _paragraphItems[ur.StartParagraphIndex].Height - 6;
				// Runs from the left edge to the end character's right edge, less 1, using row 0
				// of the start paragraph for the width. With start x 40, end x 100 and end width
				// 12 the width is 71.
				f.Width = GetCharItem(ur.EndIndex).X - f.X
					+ _paragraphItems[ur.StartParagraphIndex].GetRow(0).GetCharWidth(ur.EndSubIndex) - 1;

			// A box is drawn for every range with the same dashed black pen, whatever the vertical
			// type.
			if(VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
				  g.DrawRectangle(BasicPen,f.X,f.Y,f.Width,f.Height);
			else
				g.DrawRectangle(BasicPen,f.X,f.Y,f.Width,f.Height);
			}
			
			
		}
	}
}
