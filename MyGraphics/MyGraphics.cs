/*
 * Provides small value types and a font-measuring helper for laying out text. UpdateRange marks a
 * span between two CharIndex positions (paragraph, row, sub index), and its Contains methods check
 * against ordered copies, so callers may give the ends in either order. NumericRange is an integer
 * minimum/maximum pair whose equality operators first put both operands in order in place, and
 * NumericRangeConverter turns it to and from a "min,max" string. Spacing groups an option with
 * scale, value and minimum, and MouseEventData pairs a mouse event kind with its arguments.
 * FontCharacter keeps a font selected into a device context taken when the object is built, caches
 * that font's TEXTMETRIC, and measures characters from ABC widths adjusted for a surround effect
 * and a justification amount; Dispose releases the context and font handles.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Runtime.Serialization.Formatters.Binary;

using System.Globalization;
using System.Resources;

using System.Windows.Forms;
using System.ComponentModel;


namespace MyGraphics
{
	[Serializable]
	public class UpdateRange
	{
		/// <summary>
		/// One shared instance; its members can be set, so code that changes it changes it for
		/// every user of Empty.
		/// </summary>
		public static readonly UpdateRange Empty = new UpdateRange();

		private CharIndex _ciStartIndex = new CharIndex();
		private CharIndex _ciEndIndex = new CharIndex();

		#region Scriiabble properties
		public CharIndex StartIndex
		{
			get
			{
				return _ciStartIndex;
			}
			set
			{
				// The setter stores a Copy() of the given position, so later changes to the
				// caller's object do not move this end.
				_ciStartIndex = value.Copy();
			}
		}

		public int StartParagraphIndex
		{
			get
			{
				return _ciStartIndex.ParagraphIndex;
			}
			set
			{
				_ciStartIndex.ParagraphIndex = value;
			}
		}
		
		public int StartRowIndex
		{
			get
			{	
				return _ciStartIndex.RowIndex;
			}
			set
			{				
				_ciStartIndex.RowIndex = value;
			}
		}

		public int StartSubIndex
		{
			get
			{
				return _ciStartIndex.SubIndex;
			}
			set
			{
				_ciStartIndex.SubIndex = value;
			}
		}

		public CharIndex EndIndex
		{
			get
			{
				return _ciEndIndex;
			}
			set
			{
				_ciEndIndex = value.Copy();
			}
		}

		public int EndParagraphIndex
		{
			get
			{
				return _ciEndIndex.ParagraphIndex;
			}
			set
			{
				_ciEndIndex.ParagraphIndex = value;
			}
		}

		public int EndRowIndex
		{
			get
			{
				return _ciEndIndex.RowIndex;
			}
			set
			{				
				_ciEndIndex.RowIndex = value;
			}
		}

		public int EndSubIndex
		{
			get
			{
				return _ciEndIndex.SubIndex;
			}
			set
			{
				_ciEndIndex.SubIndex = value;
			}
		}

		#endregion

		public override bool Equals(object obj)
		{
			if(obj == null)
			{
				return false;
			}
			try
			{
				// Anything that is not an UpdateRange gives null here, the Sort call then throws,
				// and the catch turns that into false. The argument is put in order in place
				// and its fields are compared with an ordered copy of this range.
				UpdateRange ur = obj as UpdateRange;
				ur.Sort();
				UpdateRange r = Sorted();
				if(ur.StartParagraphIndex == r.StartParagraphIndex
					&& ur.StartRowIndex == r.StartRowIndex
					&& ur.StartSubIndex == r.StartSubIndex
					&& ur.EndParagraphIndex == r.EndParagraphIndex
					&& ur.EndRowIndex == r.EndRowIndex
					&& ur.EndSubIndex == r.EndSubIndex)
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Both sub indexes start at -1, the same marker Clear uses; a new range has equal ends, so
		/// IsEmpty is true for it.
		/// </summary>
		public UpdateRange()
		{
			_ciStartIndex.SubIndex = -1;
			_ciEndIndex.SubIndex = -1;
		}

		public UpdateRange(CharIndex ciStart,CharIndex ciEnd)
		{
			_ciStartIndex = ciStart.Copy();
			_ciEndIndex = ciEnd.Copy();
		}

		/// <summary>
		/// Swaps the ends field by field when End comes before Start. For example, (3,0,2)-(1,4,0)
		/// becomes (1,4,0)-(3,0,2). Ranges already in order are left alone.
		/// </summary>
		private void Sort()
		{	
			if(_ciEndIndex < _ciStartIndex)
			{
				CharIndex ci = new CharIndex(_ciEndIndex.ParagraphIndex,_ciEndIndex.RowIndex,_ciEndIndex.SubIndex);

				_ciEndIndex.ParagraphIndex = _ciStartIndex.ParagraphIndex;
				_ciEndIndex.RowIndex = _ciStartIndex.RowIndex;
				_ciEndIndex.SubIndex = _ciStartIndex.SubIndex;

				_ciStartIndex.ParagraphIndex = ci.ParagraphIndex;
				_ciStartIndex.RowIndex = ci.RowIndex;
				_ciStartIndex.SubIndex = ci.SubIndex;
			}
		}

		/// <summary>
		/// Orders a copy, so this range keeps the order its ends were given in.
		/// </summary>
		public UpdateRange Sorted()
		{
			UpdateRange ur = Copy();
			ur.Sort();
			return ur;
		}

		//检查 是否是空范围

		public bool IsEmpty()
		{
			// Equal ends in all three parts mean zero width. So both a new range and a caret-like
			// position anywhere count as empty.
			if(_ciStartIndex.ParagraphIndex == _ciEndIndex.ParagraphIndex 
				&& _ciStartIndex.RowIndex == _ciEndIndex.RowIndex && _ciStartIndex.SubIndex == _ciEndIndex.SubIndex)
			{
				return true;
			}
			return false;
		}

		public UpdateRange Copy()
		{
			// The EndIndex and StartIndex setters each store a copy of their end, so the new range
			// shares no position object with this one.
			UpdateRange ur = new UpdateRange();
			ur.EndIndex = _ciEndIndex;
			ur.StartIndex = _ciStartIndex;
			ur.StartParagraphIndex = _ciStartIndex.ParagraphIndex;
			ur.EndParagraphIndex = _ciEndIndex.ParagraphIndex;
			return ur;
		}

		public void Clear()
		{
			// Resets to the 0,0,-1 ends that Union(CharIndex) checks for before taking its first
			// position as both ends.
			_ciStartIndex.ParagraphIndex = 0;
			_ciStartIndex.RowIndex = 0;
			_ciStartIndex.SubIndex = -1;
			_ciEndIndex.ParagraphIndex = 0;
			_ciEndIndex.RowIndex = 0;
			_ciEndIndex.SubIndex = -1;
		}

		/// <summary>
		/// Inclusive test on ordered copies: true when the other range starts at or after this
		/// start and ends at or before this end. With this (0,0,0)-(0,0,5), (0,0,2)-(0,0,5) is
		/// contained and (0,0,2)-(0,0,6) is not.
		/// </summary>
		public bool Contains(UpdateRange range)
		{
			range = range.Sorted();
			UpdateRange ur = this.Sorted();

			if(range.EndIndex < ur.StartIndex)
			{
				return false;
			}
			if(range.StartIndex > ur.EndIndex)
			{
				return false;
			}
			if(range.StartIndex.Equals(ur.StartIndex) || range.StartIndex > ur.StartIndex)
			{
				if(range.EndIndex.Equals(ur.EndIndex) || range.EndIndex < ur.EndIndex)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Both ends count as inside. The first two tests return early for positions before the
		/// start or after the end.
		/// </summary>
		public bool Contains(CharIndex index)
		{
			UpdateRange ur = this.Sorted();

			if(index < ur.StartIndex)
			{
				return false;
			}
			if(index > ur.EndIndex)
			{
				return false;
			}

			if(index >= ur.StartIndex && index <= ur.EndIndex)
			{
				return true;
			}
	
			return false;
		}
		
		/// <summary>
		/// Only paragraph numbers are compared, with both end paragraphs included.
		/// </summary>
		public bool ContainsParagraph(int nParagraph)
		{
			UpdateRange ur = this.Sorted();
			if(nParagraph >= ur.StartIndex.ParagraphIndex 
				&&  nParagraph <= ur.EndIndex.ParagraphIndex
				)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Sub indexes are ignored. For ordered ends (2,3,x)-(4,1,y), paragraph 3 matches on any
		/// row, paragraph 2 matches from row 3 on, and paragraph 4 matches up to row 1. Within a
		/// single paragraph, the row must lie between the two end rows.
		/// </summary>
		public bool ContainsRow(int nParagraph,int nRow)
		{
			UpdateRange ur = this.Sorted();

			if(ur.StartParagraphIndex == ur.EndParagraphIndex)
			{
				if(nParagraph == ur.StartParagraphIndex
					&& nRow >= ur.StartRowIndex && nRow <= ur.EndRowIndex)
				{
					return true;
				}
			}
			else
			{
				if(nParagraph > ur.StartIndex.ParagraphIndex && nParagraph < ur.EndIndex.ParagraphIndex)
				{
					return true;
				}
				if(nParagraph == ur.StartIndex.ParagraphIndex)
				{
					if(nRow >= ur.StartIndex.RowIndex)
					{
						return true;
					}
				}
				else if(nParagraph == ur.EndIndex.ParagraphIndex)
				{
					if(nRow <= ur.EndIndex.RowIndex)
					{
						return true;
					}
				}
			}

			return false;
		}

		//联合
		public void Union(UpdateRange range)
		{
			// The argument is ordered on a copy. If this range is empty, it takes the other
			// range's ends outright, so a zero-width range is replaced rather than widened from
			// its own point.
			UpdateRange r = range.Sorted();
			if(IsEmpty())
			{
				StartIndex = r.StartIndex;
				EndIndex = r.EndIndex;
			}
			else
			{
				// This range is put in order in place before either end is pushed outward.
				Sort();
				if(r.EndIndex > EndIndex)
				{
					EndIndex = r.EndIndex;
				}
				if(r.StartIndex < StartIndex)
				{
					StartIndex = r.StartIndex;
				}
			}
		}

		public void Union(CharIndex index)
		{
			// Only a fresh or cleared range takes the position as both ends.
			if(IsEmpty() && _ciStartIndex == new CharIndex(0, 0, -1))
			{
				StartIndex = index;
				EndIndex = index;
			}
			else
			{
				Sort();
				// Both ends can only grow. A point already inside the range leaves it unchanged.
				if(index > EndIndex)
				{
					EndIndex = index;
				}
				if(index < StartIndex)
				{
					StartIndex = index;
				}
			}
		}

		#region 与(UpdateRange ur)求交集

		public bool IntersectWith(UpdateRange ur)
		{
			// The argument is ordered in place. Its caller sees its ends swapped if they were
			// reversed.
			ur.Sort();
			UpdateRange r = Sorted();
			// Each branch asks whether one end of a range lies inside the other. Ranges that only
			// touch do not count. With r = (0,0,0)-(0,0,5) and ur = (0,0,5)-(0,0,9), r holds ur's
			// start, but r's end sub 5 is not below 5, so the result is false. With ur starting at
			// (0,0,4), the result is true.
			if(r.Contains(ur.StartIndex))
			{
				if(r.EndParagraphIndex == ur.StartParagraphIndex
					&& r.EndRowIndex == ur.StartRowIndex
					&& r.EndSubIndex <= ur.StartSubIndex)
				{
					return false;
				}	
				
				return true;
			}
			else if(r.Contains(ur.EndIndex))
			{
				if(ur.EndParagraphIndex == r.StartParagraphIndex
					&&ur.EndRowIndex == r.StartRowIndex
					&& ur.EndSubIndex <= r.StartSubIndex)
				{
					return false;
				}

				return true;
			}
			else if(ur.Contains(r.StartIndex))
			{
				if(ur.EndParagraphIndex == r.StartParagraphIndex
					&&ur.EndRowIndex == r.StartRowIndex
					&& ur.EndSubIndex <= r.StartSubIndex)
				{
					return false;
				}

				return true;
			}
			else if(ur.Contains(r.EndIndex))
			{
				if(r.EndParagraphIndex == ur.StartParagraphIndex
					&& r.EndRowIndex == ur.StartRowIndex
					&& r.EndSubIndex <= ur.StartSubIndex)
				{
					return false;
				}

				return true;
			}
			// Neither range holds an end of the other, so they are disjoint.
			return false;
		}
		#endregion

		public override string ToString()
		{
			return "StartIndex:"+"{"+_ciStartIndex.ToString()+"}"+" EndIndex:"+"{"+_ciEndIndex.ToString()+"}";
		}

		public override int GetHashCode()
		{
			// XOR gives the same value whichever end is stored first, in keeping with Equals,
			// which compares ordered ends.
			return StartIndex.GetHashCode() ^ EndIndex.GetHashCode();
		}
	}

	public class NumericRange
	{
		private int _nMaximum = 0;
		private int _nMinimum = 0;

		public int Maximum
		{
			get
			{
				return _nMaximum;
			}
			set
			{
				_nMaximum = value;
			}
		}

		public int Minimum
		{
			get
			{
				return _nMinimum;
			}
			set
			{
				_nMinimum = value;
			}
		}

		/// <summary>
		/// Counts whole numbers with both bounds included, on an ordered view. Minimum 3 and
		/// Maximum 7 give 5, and so does the swapped pair.
		/// </summary>
		public int Count
		{
			get
			{
				NumericRange nr = Sorted();
				return nr.Maximum-nr.Minimum+1;
			}
		}

		public NumericRange()
		{

		}

		/// <summary>
		/// Note the argument order: maximum first, then minimum.
		/// </summary>
		public NumericRange(int nMax, int nMin)
		{
			_nMaximum = nMax;
			_nMinimum = nMin;
		}

		public void Sort()
		{
			if(_nMinimum > _nMaximum)
			{
				int i = _nMinimum;
				_nMinimum = _nMaximum;
				_nMaximum = i;
			}
		}

		/// <summary>
		/// Returns this object itself when already in order, and a new swapped object only when the
		/// bounds are reversed.
		/// </summary>
		public NumericRange Sorted()
		{
			if(_nMaximum >= _nMinimum)			
			{
				return this;
			}
			else
			{
				return new NumericRange(_nMinimum, _nMaximum);
			}	
		}

		public override string ToString()
		{
			return "Minimum:"+_nMinimum.ToString()+", Maximum:"+_nMaximum.ToString()+";";
		}

		/// <summary>
		/// Both operands are sorted in place before comparing, so comparing reorders reversed
		/// ranges. Two nulls are equal; one null is not equal to a range.
		/// </summary>
		public static bool operator ==(NumericRange n1,NumericRange n2)
		{
			if((object)n1 != null && (object)n2 != null)
			{
				n1.Sort();
				n2.Sort();
				if(n1.Minimum == n2.Minimum && n1.Maximum == n2.Maximum)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if((object)n1 == null && (object)n2 == null)
			{
				return true;
			}
			else
			{
				return false;
			}			
		}

		public static bool operator !=(NumericRange n1,NumericRange n2)
		{
			if((object)n1 != null && (object)n2 != null)
			{
				n1.Sort();
				n2.Sort();
				if(n1.Minimum == n2.Minimum && n1.Maximum == n2.Maximum)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			else if((object)n1 == null && (object)n2 == null)
			{
				return false;
			}
			else
			{
				return true;
			}					
		}

		/// <summary>
		/// Goes through the == operator, so it also puts this range and the argument in order.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is NumericRange)
			{
				try
				{
					if (((obj as NumericRange) == this))
					{
						return true;
					}
				}
				catch (Exception)
				{
					throw;
				}
			
			}
			return false;
		}

		public override int GetHashCode()
		{
			// XOR of the bounds does not change when they are swapped, so ranges equal after
			// sorting hash alike.
			return _nMinimum ^ _nMaximum;
		}
	}

	public class NumericRangeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, 
			Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			CultureInfo culture, object value)
		{
			if (value is string)
			{
				NumericRange nr = new NumericRange();
				try
				{
					string s = value as string;
					// Expects "min,max". "3,7" gives Minimum 3 and Maximum 7, and negative numbers
					// are raised to 0. Without a comma, IndexOf returns -1, Substring throws, and
					// the exception reaches the caller.
					int nIndex = s.IndexOf(',');
					string v = s.Substring(0,nIndex);
					nr.Minimum = Math.Max(0,int.Parse(v));

					v = s.Substring(nIndex + 1,s.Length-nIndex-1);
					nr.Maximum = Math.Max(0,int.Parse(v));
					return nr;
				}
				catch(Exception ex)
				{
					throw ex;
				}

			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context,
			Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}	
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context,
			CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				NumericRange nr = value as NumericRange;
				// Writes minimum first, in the same "min,max" layout that ConvertFrom reads back.
				return nr.Minimum.ToString()+","+nr.Maximum.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	public class Spacing
	{
		private int _nOption;
		/// <summary>
		/// Scale starts at -1, while Value and MinValue start at 0.
		/// </summary>
		private float _fScale = -1;
		private float _fValue;
		private float _fMinValue;
		private bool _bValid = true;		

		public int Option
		{
			get
			{
				return _nOption;
			}
			set
			{
				_nOption = value;
			}
		}

        public float Scale
		{
			get
			{
				return _fScale;
			}
			set
			{
				_fScale = value;
			}
		}
		
		public float Value
		{
			get
			{
				return _fValue;
			}
			set
			{
				_fValue = value;
			}
		}
		
		public float MinValue
		{
			get
			{
				return _fMinValue;
			}
			set
			{
				_fMinValue = value;
			}
		}

		public bool Valid
		{
			get
			{
				return _bValid;
			}
			set
			{
				_bValid = value;
			}
		}

		public Spacing()
		{
			
		}

		public Spacing Copy()
		{
			Spacing sp = new Spacing();
			sp._nOption = _nOption;
			sp._bValid = _bValid;

			sp._fScale = _fScale;
			sp._fValue = _fValue;
			sp._fMinValue = _fMinValue;
			return sp;
		}

		public bool Equals(Spacing sp)
		{							
			if(sp != null)
			{					
				// All five fields must match. Floats are compared exactly, with no tolerance.
				if(sp._bValid == _bValid
					&& sp._fScale == _fScale
					&& sp._fValue == _fValue
					&& sp._fMinValue == _fMinValue
					&& sp._nOption == _nOption)
				{
					return true;
				}
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			return ( obj is Spacing && Equals(obj as Spacing));
		}

		public override int GetHashCode()
		{
			// MinValue is left out of the hash. Equal objects still hash alike, because every
			// field used here is compared in Equals.
			return (Convert.ToInt32(_bValid)) ^ (Convert.ToInt32(_fScale * _fValue)) ^ _nOption;			
				
		}

		/// <summary>
		/// A null left side is equal only to a null right side. Otherwise this defers to
		/// Equals(Spacing), which returns false for a null right side.
		/// </summary>
		public static bool operator ==(Spacing left,Spacing right)
		{			
			if((object)left != null)
			{
				return left.Equals(right);
			}
			else if((object)right != null)
			{
				return false;
			}
			else
			{
				return true;
			}			
		}

		public static bool operator !=(Spacing left,Spacing right)
		{			
			if((object)left != null)
			{
				if(!(left.Equals(right)))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if((object)right != null)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	public class MouseEventData
	{
		private MouseEventType _mouseEventType;
		private MouseEventArgs _mouseEventArgs;

		public MouseEventType EventType
		{
			get
			{
				return _mouseEventType;
			}
			set
			{
				_mouseEventType = value;
			}
		}

		public MouseEventArgs EventArgs
		{
			get
			{
				return _mouseEventArgs;
			}
			set
			{
				_mouseEventArgs = value;
			}
		}

		public MouseEventData(MouseEventType mt,MouseEventArgs e)
		{
			_mouseEventType = mt;
			_mouseEventArgs = e;
		}

	}

    public class FontCharacter : IDisposable
    {
        private TFont _tfFont;
        public TextAPI.TEXTMETRIC _textMetric;
        private float _fTextJustification;
        private TextEffect _teEffect;

        public TFont Font
        {
            get
            {
                return _tfFont;
            }
            set
            {
                // A null value or the same object already held is ignored. Otherwise a copy is
                // kept, and super- or subscript text selects a font of half the point size.
                if ((value == null) || (_tfFont == value))
                    return;
                _tfFont = value.Copy();
                if (_tfFont.Superscript || _tfFont.Subscript)
                {
                    TFont tTemp = _tfFont.Copy();
                    tTemp.FontSize = (tTemp.FontSize / 2);
                    SetFont(tTemp.BaseFont);
                }
                else
                {
                    SetFont(_tfFont.BaseFont);
                }
                _fTextJustification = value.TextJustification;
                _teEffect = value.Effect;
                // Metrics are read from the DC after the new font is selected, so GetCharHeight
                // and the ascent/descent getters follow the current font.
                TextAPI.GetTextMetrics(_hdc, ref _textMetric);
            }
        }
        public TextAPI.TEXTMETRIC TEXTMETRIC
        {
            get { return _textMetric; }
        }
        public float TextJustification
        {
            get { return _fTextJustification; }
            set { _fTextJustification = value; }
        }
        public TextEffect Effect
        {
            get { return _teEffect; }
        }

        /// <summary>
        /// Taken by a field initializer when the object is created, before any constructor body
        /// runs. Dispose releases it.
        /// </summary>
        private IntPtr _hdc = WndAPI.GetDC(IntPtr.Zero);
        private IntPtr _hFont = IntPtr.Zero;
        private IntPtr _hOldFont = IntPtr.Zero;

        public FontCharacter(System.Drawing.Font font)
        {
            // The Font setter selects the TFont's base font first. SetFont(font) then selects the
            // given font once more.
            Font = new TFont(font);
            SetFont(font);
        }

        public FontCharacter(string familyName, float fSize)
        {
            Font = new TFont(familyName, fSize);
            SetFont(_tfFont.BaseFont);
        }

        public void Dispose()
        {
            lock (this)
            {
                try
                {
                    // Each release sits in its own try, so a failure in one still lets the others
                    // run. Every handle is set to zero, so a later call (such as from the
                    // finalizer) does nothing to them.
                    if (_hdc != IntPtr.Zero && _hdc != new IntPtr(-1))
                    {
                        WndAPI.SelectObject(_hdc, _hOldFont);
                        WndAPI.ReleaseDC(IntPtr.Zero, _hdc);
                        _hdc = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hdc = IntPtr.Zero;
                }

                try
                {
                    if (_hOldFont != IntPtr.Zero)
                    {
                        WndAPI.DeleteObject(_hOldFont);
                        _hOldFont = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hOldFont = IntPtr.Zero;
                }

                try
                {
                    if (_hFont != IntPtr.Zero)
                    {
                        WndAPI.DeleteObject(_hFont);
                        _hFont = IntPtr.Zero;
                    }
                }
                catch
                {
                    _hFont = IntPtr.Zero;
                }

                // _tfFont.BaseFont is left to its own finalizer: SetFont(TFont) shares it with the
                // caller's TFont, and this also runs on the finalizer thread.
                GC.Collect();
            }
        }

        ~FontCharacter()
        {
            Dispose();
        }

        private IntPtr CreateFont(System.Drawing.Font f)
        {
            // The height is given as a negative logical size: MulDiv(points, device value, 72). A
            // 12-point font with a device value of 96 gives -16. The point size is truncated
            // first, so 10.5 becomes 10.
            int size = -WndAPI.MulDiv((int)f.Size,
                WndAPI.GetDeviceCaps(_hdc, 90), 72);
            // Weight 700 is used for bold and 400 otherwise. Italic, underline and strikeout each
            // become 1 or 0 from the style flags.
            int bold = ((f.Style & FontStyle.Bold) == FontStyle.Bold) ?
                700 : 400;
            uint italic = (uint)(((f.Style & FontStyle.Italic) == FontStyle.Italic) ? 1 : 0);
            uint underline = (uint)(((f.Style & FontStyle.Underline) == FontStyle.Underline) ? 1 : 0);
            uint strike = (uint)(((f.Style & FontStyle.Strikeout) == FontStyle.Strikeout) ? 1 : 0);
            return WndAPI.CreateFont(size, 0, 0, 0, bold, italic, underline,
                strike, 135u, 0u,
                0u,
                1u, 0u, f.Name);
        }

        private void SetFont(System.Drawing.Font font)
        {
            try
            {
                // The previous selection is swapped back before the handles are deleted, so the
                // font being deleted is no longer selected into the DC. Any exception is
                // swallowed, which leaves handles at zero if ToHfont fails.
                if (_hOldFont != IntPtr.Zero)
                {
                    WndAPI.SelectObject(_hdc, _hOldFont);
                    WndAPI.DeleteObject(_hOldFont);
                    _hOldFont = IntPtr.Zero;
                }
                if (_hFont != IntPtr.Zero)
                {
                    WndAPI.DeleteObject(_hFont);
                    _hFont = IntPtr.Zero;
                }
                GC.Collect();
                _hFont = font.ToHfont();
                _hOldFont = WndAPI.SelectObject(_hdc, _hFont);
            }
            catch (Exception)
            {
            }
        }

        public void SetFont(TFont tf)
        {
            // Compares object references, so a different Font object with the same face and size
            // still makes a new handle and new metrics. Justification and effect are copied every
            // time.
            if ((object)_tfFont.BaseFont != (object)tf.BaseFont)
            {
                _tfFont.BaseFont = tf.BaseFont;
                SetFont(_tfFont.BaseFont);
                TextAPI.GetTextMetrics(_hdc, ref _textMetric);
            }
            _fTextJustification = tf.TextJustification;
            _teEffect = tf.Effect;
        }

        private int PointSize2Logical(int points, int divisor)
        {
            TextAPI.POINT[] ppt = new TextAPI.POINT[2];
            ppt[0].x = 0;
            ppt[0].y = 0;
            ppt[1].x = 0;
            // Builds a vertical vector of device value × points in device units, maps it to
            // logical units, then divides by 72 and by the divisor with integer division.
            ppt[1].y = TextAPI.GetDeviceCaps(_hdc, 90)*points;
            TextAPI.DPtoLP(_hdc, ppt, 2);
            return ((Math.Abs(ppt[1].y-ppt[0].y)/72)/divisor);
        }

        private float Logical2Point(int points)
        {
            TextAPI.POINT[] ppt = new TextAPI.POINT[2];
            ppt[0].x = 0;
            ppt[0].y = 0;
            ppt[1].x = 0;
            // Reverses that mapping: 72 × the given logical size goes to device units and is
            // divided by the device value to give a float.
            ppt[1].y = 72 * points;
            TextAPI.LPtoDP(_hdc, ppt, 2);
            return Math.Abs(ppt[1].y - ppt[0].y) * 1f / TextAPI.GetDeviceCaps(_hdc, 90);
        }

        public TextAPI.ABC GetCharAbcWidths(char c)
        {
            TextAPI.ABC abc = new TextAPI.ABC();

            TextAPI.GetCharABCWidthsW(_hdc, c, c, ref abc);

            // The surround effect widens the black box by 4 units before justification is applied.
            if (_teEffect == TextEffect.Surround)
            {
                abc.abcB += 4;
            }

            // A negative justification shrinks the advance. With A=1, B=8, C=1 (width 10) and -3,
            // B becomes 9 and C -3, for an advance of 7. If the amount reaches the whole width,
            // A=0, B=width and C=-width, so the advance is 0.
            if (_fTextJustification < 0)
            {
                int nWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                float nJ = Math.Abs(_fTextJustification);
                if (nWidth - nJ <= 0)
                {
                    abc.abcA = 0;
                    abc.abcB = (uint)nWidth;
                    abc.abcC = -nWidth;
                }
                else
                {
                    abc.abcB = (uint)(nWidth - abc.abcA);
                    abc.abcC = (int)_fTextJustification;
                }
            }
            else if (_fTextJustification != 0)
            {
                // A positive amount is added to B after truncation, so 2.7 adds 2.
                abc.abcB += (uint)_fTextJustification;
            }
            return abc;
        }

        /// <summary>
        /// Same adjustment as the other overload, but with the amount passed in, leaving the stored
        /// TextJustification untouched.
        /// </summary>
        public TextAPI.ABC GetCharAbcWidths(char c, float fj)
        {
            TextAPI.ABC abc = new TextAPI.ABC();

            TextAPI.GetCharABCWidthsW(_hdc, c, c, ref abc);

            if (_teEffect == TextEffect.Surround)
            {
                abc.abcB += 4;
            }

            if (fj < 0)
            {
                int nWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                float nJ = Math.Abs(fj);
                if (nWidth - nJ <= 0)
                {
                    abc.abcA = 0;
                    abc.abcB = (uint)nWidth;
                    abc.abcC = -nWidth;
                }
                else
                {
                    abc.abcB = (uint)(nWidth - abc.abcA);
                    abc.abcC = (int)fj;
                }
            }
            else if (fj != 0)
            {
                abc.abcB += (uint)fj;
            }
            return abc;
        }

        public int GetCharWidth(char c)
        {
            TextAPI.ABC abc = new TextAPI.ABC();

            TextAPI.GetCharABCWidthsW(_hdc, c, c, ref abc);

            // Plain advance A+B+C, with no surround or justification applied.
            return (int)(abc.abcA + abc.abcB + abc.abcC);
        }

        public int GetCharExtentWidth(char c)
        {
            TextAPI.ABC abc = new TextAPI.ABC();

            TextAPI.GetCharABCWidthsW(_hdc, c, c, ref abc);

            // Absolute side bearings give the full ink extent including overhangs. A=-2, B=8, C=1
            // gives 11, where the advance is 7.
            return (int)(Math.Abs(abc.abcA) + abc.abcB + Math.Abs(abc.abcC));
        }

        public int GetCharHeight()
        {
            // Cell height minus internal leading, taken from the cached metrics of the last
            // measured font.
            return _textMetric.tmHeight - _textMetric.tmInternalLeading;
        }

        public int GetFontInternalHeight()
        {
            return _textMetric.tmHeight;
        }

        public int GetFontInternalAscent()
        {
            return _textMetric.tmAscent;
        }

        public int GetFontInternalDescent()
        {
            return _textMetric.tmDescent;
        }

        public TextAPI.GLYPHMETRICS GetTextGlyphMetrics(char c)
        {

            TextAPI.MAT2 mat2 = new TextAPI.MAT2();

            mat2.eM11.value = 1;
            mat2.eM22.value = 1;

            TextAPI.GLYPHMETRICS gm = new TextAPI.GLYPHMETRICS();
            return gm;
        }

        #region	IDisposable 成员

        /// <summary>
        /// The explicit interface form forwards to the public Dispose, so both paths release the
        /// same handles.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        #endregion
    }
}
