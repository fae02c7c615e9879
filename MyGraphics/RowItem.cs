using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using SP_Editor;
using HatchStyles = MyGraphics.WndAPI.HatchStyles;
using static MyGraphics.TextAPI;
using System.Windows.Forms;

namespace MyGraphics
{
	/// <summary>
	/// Static members such as the length delegates, selectauto, currentpage and the caret and
	/// length switches belong to the type, not to an instance. Serializing a row therefore stores
	/// only instance fields such as the character list, the style set, the margins and the metrics,
	/// and the static state has to be set up again by whoever restores rows.
	/// </summary>
	[Serializable ()]
	public class RowItem
	{
		#region 公共属性

		/// <summary>
		/// These receive the new row length, or 1000 when a character is refused. They are static,
		/// so one handler serves every row. They must be assigned before edits with auto mode on.
		/// </summary>
		public delegate int AddDelegate (int length);
        /// <summary>
        /// Preview and print each get their own delegate type, so InsertChar, steered by
        /// delegate_type, can send an accepted length to a receiver other than the editor's.
        /// AppendChar reports accepted lengths only through adddelegate, and every 1000 refusal
        /// report, in both methods, also goes to adddelegate regardless of delegate_type.
        /// </summary>
        public delegate int AddDelegate_preview(int length);
        public delegate int AddDelegate_print(int length);
		public static AddDelegate adddelegate;
        /// <summary>
        /// Invoked only from InsertChar, when delegate_type is 1 and the row's new length passes
        /// the auto-mode test. It therefore needs assigning only before edits made while that type
        /// is selected; the print delegate below follows the same rule with delegate_type 2.
        /// </summary>
        public static AddDelegate_preview adddelegate_preview;
        public static AddDelegate_print adddelegate_print;
		
		/// <summary>
		/// The live list. Adding or removing through it skips the width, metric and style
		/// bookkeeping kept by the editing methods.
		/// </summary>
		public List<CharItem> charItems {
			get { return _charItems; }
		}

		public StyleSet Styles {
			get { return _ssStyles; }
		}

		public delegate int ChangeCY (int y);
		public delegate int ChangeCXCY (int x, int y);

		/// <summary>
		/// Ignores y and returns 0. Its signature matches the ChangeCY delegate declared above, so
		/// a row can hand this method wherever such a delegate is expected, and calling it leaves
		/// the row unchanged.
		/// </summary>
		public int funChangeCY (int y)
		{
			return 0;
		}

		/// <summary>
		/// Same as funChangeCY for the two-argument ChangeCXCY shape: x and y are both ignored and
		/// 0 comes back, with no effect on the row.
		/// </summary>
		public int funChangeCXCY (int x, int y)
		{
			return 0;
		}

		/// <summary>
		/// Font lookups, measuring, caret and clip calls, and the direction and page properties are
		/// all read through this reference each time they are used. Assigning another paragraph
		/// therefore changes what the FontIndex values stored in the characters resolve to, while
		/// stored positions and metrics stay as they were until some rebuild runs.
		/// </summary>
		public ParagraphItem ParentParagraph {
			get { return _piParent; }
			set { _piParent = value; }
		}

		/// <summary>
		/// Returns the same StyleSet object as Styles. Copy gives the copied row a new one, and
		/// DeleteChar, DirectionChanged, AutoTruncation and the SetFont* rebuilds clear it and
		/// refill it in place, so a caller that keeps this reference sees those refills.
		/// </summary>
		public StyleSet SSStyles {
			get { return _ssStyles; }
		}

		private bool Fontsize_one = false;
		public bool FontSize_ONE {
			get { return Fontsize_one; }
			set { Fontsize_one = value; }
		}

		/// <summary>
		/// The backing field is written member by member without ever being allocated, so ABC is a
		/// value type and this getter hands out a copy. Changing abcA on the result leaves the
		/// row's Width and ExtentWidth as they were.
		/// </summary>
		public ABC ABCWidth {
			get { return _abcWidth; }
		}

		/// <summary>
		/// Largest tmAscent among the row's fonts after a rebuild. AppendChar, InsertChar and Paste
		/// can only raise it; lowering it takes DeleteChar, DirectionChanged, RealignAllText or one
		/// of the SetFont* rebuilds, which restart it from the remaining characters.
		/// </summary>
		public int Ascent {
			get { return _nAscent; }
		}

		public int Descent {
			get { return _nDescent; }
		}

		public int ExternalLeading {
			get { return _nExternalLeading; }
		}

		/// <summary>
		/// Space above the text, set only by the Height setter or RowSpacingScale. BaseLine, caret
		/// placement, rim drawing and shading bands all add it before reaching the text, so raising
		/// it moves the drawn glyphs down while the characters' stored positions along the advance
		/// stay unchanged.
		/// </summary>
		public int TopMargin {
			get { return _nTopMargin; }
		}

		public int BottomMargin {
			get { return _nBottomMargin; }
		}

		/// <summary>
		/// Moves the row. Characters and style runs shift by the delta along the advance axis. The
		/// delta is taken from the old _ptTopLeft, so LocationChanged must run before the
		/// assignment below.
		/// </summary>
		public Point Location {
			get { return _ptTopLeft; }
			set {
				if (_ptTopLeft == value)
					return;
				// Horizontal rows store X in CharItem.X, so only the X delta is passed on; a move
				// along Y alone changes the corner and leaves the characters' stored positions and
				// style runs where they are.
				if (!VerticalText) {
					LocationChanged (value.X - _ptTopLeft.X);
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					// Escapement2700 rows keep their Y coordinate in CharItem.X, so the Y delta is
					// the one that shifts characters and style runs; a change of X in these rows
					// moves only the corner.
					LocationChanged (value.Y - _ptTopLeft.Y);
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					LocationChanged (value.X - _ptTopLeft.X);
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					// Escapement900_0rientation2700 rows go through LocationChanged_900, which
					// shifts characters and style runs by the X delta in the same way
					// LocationChanged would.
					LocationChanged_900 (value.X - _ptTopLeft.X);
				}
				else {
					// The remaining vertical mode also keeps Y in CharItem.X, so the Y delta
					// applies here as in the Escapement2700 modes.
					LocationChanged (value.Y - _ptTopLeft.Y);
				}
				_ptTopLeft = value;
			}
		}

		/// <summary>
		/// Characters shift only when X is the advance axis. In Y-axis modes only the corner moves.
		/// </summary>
		public int X {
			get { return _ptTopLeft.X; }
			set {
				if (_ptTopLeft.X == value)
					return;
				if (!VerticalText) {
					LocationChanged (value - _ptTopLeft.X);
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                            VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					// Escapement0/900 rows store X positions, so the same shift runs as for
					// horizontal rows. The Y-axis modes skip the shift and only update the corner,
					// leaving their characters and style runs in place.
					LocationChanged (value - _ptTopLeft.X);
				}
				_ptTopLeft.X = value;
			}
		}

		/// <summary>
		/// Characters shift only when Y is the advance axis: the Escapement2700 modes and the
		/// remaining vertical mode.
		/// </summary>
		public int Y {
			get { return _ptTopLeft.Y; }
			set {
				if (_ptTopLeft.Y == value)
					return;
				if (VerticalText) {
					if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                        || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						LocationChanged (value - _ptTopLeft.Y);
                    } else if (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700) {
						LocationChanged (value - _ptTopLeft.Y);
					}
				}
				_ptTopLeft.Y = value;
			}
		}
		/// <summary>
		/// Baseline point per mode. In the Escapement2700 modes the row extends leftward from its
		/// X, so margin, leading and ascent are subtracted. Escapement900_0rientation2700 leaves
		/// ExternalLeading out. The remaining vertical mode extends rightward.
		/// </summary>
		public Point BaseLine {
			get {
				if (!VerticalText) {
					// Example: top-left (10, 20), top margin 2, external leading 0 and ascent 15
					// give a baseline at (10, 37). Plain glyphs are drawn on this line, and the
					// caret and underline are placed relative to it.
					return new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nExternalLeading + _nAscent);
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					// Example: X 100, top margin 2, leading 0 and ascent 15 give a baseline X of
					// 83 with Y unchanged; the rim, underline and characters of these rows are
					// then drawn relative to that X.
					return new Point (_ptTopLeft.X - _nTopMargin - _nExternalLeading - _nAscent, _ptTopLeft.Y);
			 	} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					return new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nExternalLeading + _nAscent);
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					return new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nAscent);
				}
		 		else {
					return new Point (_ptTopLeft.X + _nTopMargin + _nExternalLeading + _nAscent, _ptTopLeft.Y);
				}
			}
		}

		/// <summary>
		/// ExternalLeading counts twice, once above and once below. The setter acts only while
		/// RowSpacingScale is -1. A value at or below InternalHeight clears both margins. Otherwise
		/// the extra space is split with the odd pixel at the bottom: 25 against an InternalHeight
		/// of 20 gives top 2, bottom 3.
		/// </summary>
		public int Height {
			get { return _nTopMargin + _nExternalLeading * 2 + _nAscent + _nDescent + _nBottomMargin; }
			set {
				// With any other scale the requested value is ignored and the margins
				// RowSpacingScale computed stay, so Height reads back the scaled total rather than
				// the value just assigned.
				if (_fRowSpacingScale == -1.0f) {
					if (value <= InternalHeight) {
						_nTopMargin = 0;
						_nBottomMargin = 0;
						return;
					} else {
						int n = value - (_nExternalLeading * 2 + _nAscent + _nDescent);
						_nTopMargin = n / 2;
						_nBottomMargin = n - _nTopMargin;
					}
				}
			}
		}

		/// <summary>
		/// Accepts -1 or values of at least 1; anything else is ignored. 1 removes the margins. -1
		/// leaves them to the Height setter. Other values add (InternalHeight + 4) * (scale - 1),
		/// rounded, split top and bottom. Example: InternalHeight 20 and scale 1.5 give 12, so 6
		/// and 6. Margins use the metrics at the time of setting; later font changes leave them as
		/// they are.
		/// </summary>
		public float RowSpacingScale {
			get { return _fRowSpacingScale; }
			set {
				if (value < 1.0f && value != -1.0f)
					return;
				_fRowSpacingScale = value;
				if (value == 1.0f) {
					_nTopMargin = 0;
					_nBottomMargin = 0;
				} else if (value != -1.0f) {
					int n = (int)((_nExternalLeading * 2 + _nAscent + _nDescent + 4) * (_fRowSpacingScale - 1) + 0.5f);
					_nTopMargin = n / 2;
					_nBottomMargin = n - _nTopMargin;
				}
			}
		}

		/// <summary>
		/// Length of the row along its advance. Most modes use the row's A+B+C. If the last
		/// character is italic, InternalHeight * 0.1 rounded is added for the slant (2 for
		/// InternalHeight 20). Escapement0/900 rows instead sum the height of every character,
		/// measured again on each read.
		/// </summary>
		public int Width {
			get {
				// Width and ExtentWidth differ only in how negative bearings count. Example: A=1,
				// B=18, C=-3 gives 16 here while ExtentWidth gives 22. On an empty row whose ABC
				// was reset the sum is 0, so the next character starts at the row's own X.
				int n = (int)(_abcWidth.abcA + (long)_abcWidth.abcB + _abcWidth.abcC);
				if (_charItems.Count > 0) {
					if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
                        VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						// For these modes the row's ABC is set aside and replaced by a sum of
						// character heights, read fresh through GetFont and the FontCharacter for
						// each character. A font change therefore shows at once, but each read
						// costs one font switch per character. Example: heights 20, 20 and 18 give
						// 58.
						n = 0;
						for (int i = 0; i < _charItems.Count; i++) {
							TFont tf = GetFont (_charItems[i].FontIndex);
							FontCharacter fc =GetFontCharacter ();
							fc.SetFont (tf);
							n += fc.GetCharHeight ();
						}
					} else {
						// Only the last character's font is tested. An italic character earlier in
						// the row adds nothing beyond its own ABC, and the allowance goes away as
						// soon as a non-italic character is appended after it.
						if (GetFont (_charItems[_charItems.Count-1].FontIndex).Italic)
							n += (int)(InternalHeight * 0.1f + 0.5f);
					}
				}
				return n;
			}
		}

		/// <summary>
		/// Ink extent: bearings count by absolute value. Example: A=-2, B=10, C=-1 give Width 7 but
		/// ExtentWidth 13.
		/// </summary>
		public int ExtentWidth {
			get { return (int)(Math.Abs (_abcWidth.abcA) + (long)_abcWidth.abcB + Math.Abs (_abcWidth.abcC)); }
		}

		/// <summary>
		/// Height without the two margins. External leading counts twice, matching Height, though
		/// most edit paths set it to 0, leaving ascent plus descent. It is the thickness of the
		/// shading bands and the base of the italic slant allowance, InternalHeight * 0.1 rounded.
		/// </summary>
		public int InternalHeight {
			get { return _nExternalLeading * 2 + _nAscent + _nDescent; }
		}

		public int Length {
			get { return _charItems.Count; }
		}

		/// <summary>
		/// Read from the parent on every call. After the paragraph's direction changes this returns
		/// the new value at once, while stored positions, style runs and the StyleSet's own
		/// direction still follow the old layout until DirectionChanged rebuilds them.
		/// </summary>
		public bool VerticalText {
			get { return _piParent.VerticalText; }
		}

		public VerticalTextType VerticalType {
			get { return _piParent.VerticalType; }
		}

		public int DefaultFontIndex {
			get { return _nDefaultFontIndex; }
		}

		public SizeF PageValidSize {
			get { return _piParent.PageValidSize; }
		}

		public PointF PageOffset {
			get { return _piParent.PageOffset; }
		}

		public SizeF PageMargin {
			get { return _piParent.PageMargin; }
		}

		public LanguageDef Language {
			get { return _piParent.Language; }
		}

		#endregion

		#region 私有/保护 属性

		#endregion

		#region 保护 字段
        
        /// <summary>
        /// Same list object as the charItems property. Each CharItem.X here is an absolute page
        /// coordinate along the row's advance axis, not an offset from the row, which is why
        /// Location, InsertChar and Paste shift the stored values of every character they move.
        /// </summary>
        public List<CharItem> _charItems = new List<CharItem> ();
		/// <summary>
		/// Runs for shading, rim and underline along the advance axis. DeleteChar,
		/// DirectionChanged, AutoTruncation and the SetFont* rebuilds clear it and refill it
		/// through AddStyles, while the insert paths of InsertChar and Paste put runs in at a
		/// position through InsertStyles.
		/// </summary>
		private StyleSet _ssStyles = new StyleSet ();

		#endregion

		#region 私有 字段
		
		/// <summary>
		/// Starts at 1, not 0, so a row without a font still has a nonzero height.
		/// </summary>
		private int _nAscent = 1;
		/// <summary>
		/// In horizontal and Escapement0/900 rows this is the top-left corner. In Escapement2700
		/// rows the row extends leftward from this X, as BaseLine and GetCharPosition show, and in
		/// the remaining mode positions count down from this Y.
		/// </summary>
		private Point _ptTopLeft = Point.Empty;
		/// <summary>
		/// 1 means no extra margins; -1 hands margin control to the Height setter. Copy carries the
		/// value to the new row and MyEquals compares it.
		/// </summary>
		private float _fRowSpacingScale = 1.0f;

		#endregion

		#region 构造/析构 函数

		/// <summary>
		/// Metrics come from the initial font, so an empty row already has a height and a baseline.
		/// parent must not be null; font access and direction are read through it. The
		/// FontCharacter belongs to the parent; setting fc to null only drops the local reference.
		/// </summary>
		internal RowItem (ParagraphItem parent, Point pt, TFont tf)
		{
			_piParent = parent;
			_ptTopLeft = pt;
			FontCharacter fc = GetFontCharacter ();
			fc.Font = tf;
			_nAscent = fc.TEXTMETRIC.tmAscent;
			_nExternalLeading = 0;
			_nDescent = fc.TEXTMETRIC.tmDescent;
			// The parent looks tf up in its font table. The index becomes the font an emptied row
			// falls back to in DeleteChar and the one GetFontIndex returns for SubIndex -1, until
			// the first appended character replaces it.
			_nDefaultFontIndex = parent.GetFontIndex (tf);
			// The StyleSet keeps its own copy of the direction, taken here from the font rather
			// than the paragraph; DirectionChanged later refreshes it from the paragraph instead.
			_ssStyles.VerticalText = tf.Vertical;
			_ssStyles.VerticalType = tf.VerticalType;
			fc = null;
		}

		/// <summary>
		/// The constructor derives metrics from the default font. They are then overwritten with
		/// this row's values, which may come from other fonts. Characters go in as CharItem.Copy
		/// results, and the copy belongs to piParent.
		/// </summary>
		public RowItem Copy (ParagraphItem piParent)
		{
			// Locks the source row while its fields are read, so a locked edit on it cannot
			// interleave and the copy receives one consistent state of metrics, styles and
			// characters.
			lock (this) {
				RowItem ri = new RowItem (piParent, _ptTopLeft, GetFont (_nDefaultFontIndex));
				ri._abcWidth.abcA = _abcWidth.abcA;
				ri._abcWidth.abcB = _abcWidth.abcB;
				ri._abcWidth.abcC = _abcWidth.abcC;
				ri._fRowSpacingScale = _fRowSpacingScale;
				ri._nAscent = _nAscent;
				ri._nBottomMargin = _nBottomMargin;
				ri._nDefaultFontIndex = _nDefaultFontIndex;
				ri._nDescent = _nDescent;
				ri._nExternalLeading = _nExternalLeading;
				ri._nTopMargin = _nTopMargin;
				// StyleSet.Copy gives the new row its own StyleSet object, replacing the one its
				// constructor set up from the default font; later edits that clear or refill runs
				// on one row act on that row's object only.
				ri._ssStyles = _ssStyles.Copy ();
				ri.Fontsize_one = Fontsize_one;
				foreach (CharItem ci in _charItems) {
					ri._charItems.Add (ci.Copy ());
				}
				return ri;
			}
		}

		/// <summary>
		/// Compares metrics, direction and character count only. Character data, positions and
		/// fonts are not compared.
		/// </summary>
		public bool MyEquals(RowItem ri, RowItem ri_b)
		{
			// This method ignores the row it is called on; both rows come in as arguments.
			// Example: two rows with identical metrics, direction and three characters each
			// compare equal even if their letters differ, because characters are counted, not
			// compared.
			if (ri.ABCWidth.abcA != ri_b.ABCWidth.abcA || ri.ABCWidth.abcB != ri_b.ABCWidth.abcB || ri.ABCWidth.abcC != ri_b.ABCWidth.abcC
			     || ri.RowSpacingScale != ri_b.RowSpacingScale || ri.Ascent != ri_b.Ascent || ri.BottomMargin != ri_b.BottomMargin || ri.DefaultFontIndex != ri_b.DefaultFontIndex
				   || ri.Descent != ri_b.Descent || ri.ExternalLeading != ri_b.ExternalLeading || ri.TopMargin != ri_b.TopMargin)
			       return false;
			
			if (ri.Styles.VerticalText != ri_b.Styles.VerticalText || ri.Styles.VerticalType != ri_b.Styles.VerticalType)
				return false;
			
			if (ri.charItems.Count != ri_b.charItems.Count)
				return false;

			return true;
		}

		/// <summary>
		/// Reads row 0 of every paragraph, so each paragraph must hold at least one row.
		/// </summary>
		private int FindRim(GText gt)
		{
			// Returns the largest rim run count among the first rows of all paragraphs, or 0 when
			// the text has no paragraphs. Example: first rows with 2, 5 and 3 rim runs give 5.
			int cnt = 0;
			for (int i = 0; i < gt.paragraphitem.Count; i++)
			{
				if (cnt < gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count)
					cnt = gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count;
			}
			return cnt;
		}
		
		/// <summary>
		/// Registers tf in the parent's font table and returns its index. SetFont, SetFontAll,
		/// SetFontFamily, SetFontSize and the other per-attribute setters store the returned index
		/// in each character they change.
		/// </summary>
		private int AddFont (TFont tf)
		{
			return _piParent.AddFont (tf);
		}
		
		#endregion

		#region 公共 方法
        /// <summary>
        /// Static state shared by every row. selectauto holds one flag per page, with 1 for auto
        /// mode, and must cover currentpage.
        /// </summary>
        public static int[] selectauto = null;
        /// <summary>
        /// Page index used by AppendChar and InsertChar to read selectauto and GText.RecordFont. It
        /// is static, so every row reads the same page no matter which text it belongs to, and it
        /// must be set before edits on another page.
        /// </summary>
        public static int currentpage = 0;

        /// <summary>
        /// While set, caret updates from this class are dropped.
        /// </summary>
        public static bool NotSetCaret = false;
        /// <summary>
        /// InsertChar reports an accepted length to adddelegate only while this is true and
        /// delegate_type is 0. AppendChar does not read it, and the 1000 refusal reports are sent
        /// whatever its value.
        /// </summary>
        public static bool SetLength = true;
        /// <summary>
        /// Selects the receiver of length reports in InsertChar: 0 editor, 1 preview, 2 print.
        /// </summary>
        public static int delegate_type = 0;
        /// <summary>
        /// Set by SetFontItalic to the value last applied.
        /// </summary>
        public static bool IsItalic = false;

		/// <summary>
		/// index.SubIndex names the character after which the new one goes; -1 means before the
		/// first. The last index takes the append path, any other the insert path. Height is
		/// compared before and after, and the parent is told only a nonzero difference. If a length
		/// check throws, no height change is reported.
		/// </summary>
		public void AddChar (CharItem item, CharIndex index)
		{
			lock (this) {
				// origH is reused for the difference: after the edit it holds the new Height minus
				// the old one. Example: an appended character whose font raises ascent from 15 to
				// 18 reports +3 to the parent.
				int origH = Height;
				// On an empty row Count - 1 is -1, so SubIndex -1 takes the append path; on a row
				// with characters, -1 inserts at the front. An index past the last one matches
				// neither and goes to InsertChar.
				if (index.SubIndex == _charItems.Count - 1) {
					AppendChar (item);
					if ((origH = Height - origH) != 0) {
						RowHeightChanged (origH);
					}
				} else {
					InsertChar (item, index);
					if ((origH = Height - origH) != 0) {
						RowHeightChanged (origH);
					}
				}
			}
		}
		
		/// <summary>
		/// Passes this row and the signed change in Height to the parent. AddChar and DeleteChar
		/// call it only for a nonzero difference, so the parent is not told of edits that leave the
		/// height alone.
		/// </summary>
		private void RowHeightChanged (int cy)
		{
			_piParent.RowHeightChanged (this, cy);
		}

		/// <summary>
		/// Records shading, rim and underline runs for one character at the end of the row. A zero
		/// width adds nothing. Escapement0_Orientation0 rows pass a negative width because they
		/// advance toward smaller X.
		/// </summary>
		private void AddStyles (int X, int nWidth, TFont tf)
		{
			lock (this) {
				if (nWidth == 0)
					return;
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					if (tf.Shading)
						_ssStyles.AddShadingRect (X, -nWidth);
					if (tf.Rim) {
						_ssStyles.AddRimRects (X, -nWidth);
					}
					if (tf.UnderLine)
						_ssStyles.AddUnderLineRect (X, -nWidth);
				} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					if (tf.Shading)
						_ssStyles.AddShadingRect (X, nWidth);
					if (tf.Rim) {
						_ssStyles.AddRimRects (X, nWidth);
					}
					if (tf.UnderLine)
						_ssStyles.AddUnderLineRect (X, nWidth);
				} else {
					if (tf.Shading)
						_ssStyles.AddShadingRect (X, nWidth);
					if (tf.Rim) {
						_ssStyles.AddRimRects (X, nWidth);
					}
					if (tf.UnderLine)
						_ssStyles.AddUnderLineRect (X, nWidth);
				}
			}
		}

		/// <summary>
		/// Places a character at the end of the row. It first runs the length checks, then sets the
		/// character's position, merges its metrics, updates clip and caret, and adds its style
		/// runs.
		/// </summary>
		private void AppendChar (CharItem item)
		{
			lock (this) {
				TFont tf = GetFont (item.FontIndex);
				FontCharacter fc = GetFontCharacter ();
				fc.SetFont (tf);
				// ABC of the new glyph in its own font. ncx, its advance, drives the horizontal
				// length test and the positions in most modes; Escapement0/900 rows measure with
				// the character height h instead.
				ABC abc = fc.GetCharAbcWidths (item.Data);
				int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
				if (!VerticalText) {
					// Length check before the character is placed. If auto mode is off for the
					// current page (selectauto[currentpage] != 1), a character is refused only
					// when the row would reach PageValidSize.Width. If auto mode is on, the row
					// may grow only while PageValidSize.Width is under 389 and the new length
					// stays under 389. Each accepted character then reports the new length through
					// adddelegate. Every other auto-mode case reports 1000 through adddelegate and
					// refuses the character, even if it would still fit the page. The exceptions
					// are raised before any field changes, so a refused character leaves the row
					// as it was. Only zh_CN and en_US raise them. selectauto must be assigned and
					// hold an entry for currentpage.
					if (PageValidSize.Width <= Width + ncx)
                    {
                        if (selectauto[currentpage] == 1)
                        {
                            // Example: page width 300, Width 290 and ncx 12 give 302, so the outer
                            // test holds. With auto mode on, 300 < 389 and 302 <= 389, so 302 is
                            // reported through adddelegate and the character is placed even though
                            // the row now runs past the page width.
                            if (PageValidSize.Width < 389 && Width + ncx <= 389)
                            {
                                // A new length of exactly 389 passes the test above but fails this
                                // one, so it is refused with a 1000 report rather than accepted.
                                if (Width + ncx < 389)
                                {
                                    adddelegate(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    // With any language other than the two tested, nothing is
                                    // thrown after the 1000 report and the character is still
                                    // placed and measured below.
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            if (Language == LanguageDef.zh_CN)
                                throw new Exception("内容超长！");
                            if (Language == LanguageDef.en_US)
                                throw new Exception("Segment length exceeds limit!");
                        }
                    }
                    else
                    {
                        // Example: page width 400 with auto mode on. A row that still fits fails
                        // 400 < 389 here, so 1000 is reported and the character refused, however
                        // narrow it is.
                        if (selectauto[currentpage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + ncx <= 389)
                            {
                                if (Width + ncx < 389)
                                {
                                    adddelegate(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                    }

					if (_charItems.Count > 0) {
						if (!GetFont (_charItems[_charItems.Count - 1].FontIndex).Italic) {
							item.X = _ptTopLeft.X + Width;
						} else {
							// When the current last character is italic, Width includes its slant
							// allowance of InternalHeight * 0.1 rounded (2 for an InternalHeight
							// of 20). Subtracting it starts the new character at the previous
							// advance, not after the overhang.
							item.X = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
						}
					} else {
						// With no characters Width is 0, so the first character starts at the
						// row's own X; the italic test is skipped because there is no previous
						// character.
						item.X = _ptTopLeft.X + Width;
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					// In these modes CharItem.X holds the coordinate along the advance. Here that
					// is Y, growing from the row's top-left.
					item.X = _ptTopLeft.Y + Width;
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					int h = fc.GetCharHeight ();
					// Y holds the row's baseline, which the height check and the caret below use.
					item.Y = BaseLine.Y;
					// In Escapement0_Orientation0 and Escapement900_0rientation2700 rows the
					// advance is the character height. So the same length rules run on Width + h.
					if (PageValidSize.Width <= Width + h)
                    {
                        if (selectauto[currentpage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + h <= 389)
                            {
                                if (Width + h < 389)
                                {
                                    adddelegate(Width + h);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            if (Language == LanguageDef.zh_CN)
                                throw new Exception("内容超长！");
                            if (Language == LanguageDef.en_US)
                                throw new Exception("Segment length exceeds limit!");
                        }
                    }
                    else
                    {
                        if (selectauto[currentpage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + h <= 389)
                            {
                                if (Width + h < 389)
                                {
                                    adddelegate(Width + h);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                    }
					// Extra check for Escapement900_0rientation2700 when the recorded font of the
					// current page is bold or italic. The style index is 0 for italic, 1 for bold
					// and 2 for both. The value GetCharExternABCWidth gives for the font size and
					// that index, plus item.Y measured from the text's Position.Y, must not exceed
					// PageValidSize.Height. item.Y is the row's baseline, set above.
					if (GText.RecordFont[currentpage].Bold || GText.RecordFont[currentpage].Italic)
					{
						if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							int curBIdex = 0;
							if (GText.RecordFont[currentpage].Bold && GText.RecordFont[currentpage].Italic)
								curBIdex = 2;
							else if (GText.RecordFont[currentpage].Italic)
								curBIdex = 0;
							else if (GText.RecordFont[currentpage].Bold)
								curBIdex = 1;
							// FontSize is cast to int before the lookup, so a 10.5 size is checked
							// as 10. Example: an extent of 30 for that size, item.Y 90 and
							// Position.Y 20 give 100, which is refused against a page height of
							// 95.
							if (_piParent._gtParent.GetCharExternABCWidth((int)GetFont(item.FontIndex).FontSize, curBIdex)+item.Y - _piParent._gtParent.Position.Y > PageValidSize.Height)
							{
								if (Language == LanguageDef.zh_CN)
                            	    throw new Exception("内容超高！");
								if (Language == LanguageDef.en_US)
									throw new Exception("Character size exceeds limit!");
							}
						}
					}
					// The italic rule matches the horizontal case, but Width here is the sum of
					// character heights, so the new X follows the earlier characters' heights
					// rather than their glyph widths.
					if (_charItems.Count > 0) {
						if (!GetFont (_charItems[_charItems.Count - 1].FontIndex).Italic) {
							item.X = _ptTopLeft.X + Width;
						} else {
							item.X = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
						}
					} else {
						item.X = _ptTopLeft.X + Width;
					}
				} else {
					// The remaining vertical mode advances toward smaller Y, so positions count
					// down from the top-left.
					item.X = _ptTopLeft.Y - Width;
				}
				// External leading is reset to 0 on every append, so no font's tmExternalLeading
				// enters Height on this path, whatever font the character uses.
				_nExternalLeading = 0;
				// The first character sets ABC, ascent, descent and the default font outright.
				// Later characters can only raise ascent and descent.
				if (_charItems.Count == 0) {
					_abcWidth = abc;
					_nAscent = fc.TEXTMETRIC.tmAscent;
					_nDescent = fc.TEXTMETRIC.tmDescent;
					// The first character's font becomes the default font, which DeleteChar falls
					// back to when the row is emptied and GetFontIndex returns for SubIndex -1.
					_nDefaultFontIndex = item.FontIndex;
				} else {
					// Merges the new glyph into the row's ABC. The row keeps the first glyph's A
					// and the last glyph's C, and everything between them folds into B. Example: a
					// row with A=1, B=10, C=2 plus a glyph with A=-1, B=8, C=3 gives B = 10+2-1+8
					// = 19 and C = 3. A+B+C is then 23, the two advances 13 and 10 summed. The
					// long cast keeps the signed A and C from turning into uint before the sum.
					_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
					_abcWidth.abcC = abc.abcC;
					_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
					_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
				}
				_charItems.Add (item);
				if (!VerticalText) {
					// The clip rectangle starts left of the row when the first glyph's A is
					// negative, so a left overhang is included.
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + ncx, Height));
					// Caret after the new character. A superscript caret is measured from the top
					// of the row (top margin, leading, character height minus internal height)
					// instead of from the baseline.
					if (!tf.Superscript) {
						// The caret stands after the new character at item.X + ncx. Its top is the
						// font's internal ascent above the baseline and its height the font's
						// internal height, so it matches the typed font rather than the row's
						// tallest font.
						SetCaret (new Point (item.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
					} else {
						SetCaret (new Point (item.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
						          new Size (2, fc.GetFontInternalHeight ()));
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					// Escapement2700 rows extend leftward from X, so the clip starts Height to the
					// left of X and runs along Y for ExtentWidth + ncx.
					SetClipRect (new Rectangle (_ptTopLeft.X - Height, _ptTopLeft.Y, Height, ExtentWidth + ncx));
					if (!tf.Superscript) {
						// In these rows the caret is a horizontal bar, as wide as the font's
						// internal height and 2 pixels tall, placed after the character along Y
						// and set back from the baseline X by the font's internal descent.
						SetCaret (new Point (BaseLine.X - fc.GetFontInternalDescent (), item.X + ncx), new Size (fc.GetFontInternalHeight (), 2));
					} else {
						SetCaret (new Point (_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight (), item.X + ncx),
						          new Size (fc.GetFontInternalHeight (), 2));
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y,
					                            ExtentWidth + fc.GetCharHeight (), Height));
					if (!tf.Superscript) {
						SetCaret (new Point (item.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
					} else {
						SetCaret (new Point (item.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
						          new Size (2, fc.GetFontInternalHeight ()));
					}
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y,
						                        ExtentWidth + fc.GetCharHeight (), Height));
					// This mode has no superscript case. The caret goes one character height past
					// the new character's X, with its top the internal ascent above the baseline
					// stored in item.Y.
					SetCaret (new Point (item.X + fc.GetCharHeight (), item.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
				} else {
					// The negative height makes the clip run upward from the row's Y, matching
					// positions that decrease in this mode.
					SetClipRect (new Rectangle (_ptTopLeft.X, _ptTopLeft.Y, Height, -(ExtentWidth + ncx)));
					if (!tf.Superscript) {
						SetCaret (new Point (BaseLine.X - fc.GetFontInternalAscent (), item.X - ncx), new Size (fc.GetFontInternalHeight (), 2));
					} else {
						SetCaret (new Point (_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight () - fc.GetFontInternalHeight (), item.X - ncx),
								                new Size (fc.GetFontInternalHeight (), 2));
					}
				}
				// Style runs use the same advance as positioning: the character height in
				// Escapement0/900 rows and the glyph advance elsewhere.
				if (VerticalText) {
					if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
						AddStyles (item.X, fc.GetCharHeight (), tf);
					else
						AddStyles (item.X, ncx, tf);
				} else {
					AddStyles (item.X, ncx, tf);
				}
			}
		}

		/// <summary>
		/// Insert counterpart of AddStyles. Where a style is off, a blank run of the same width is
		/// inserted, where AddStyles would add nothing. So every inserted character adds an entry
		/// of its width to all three lists.
		/// </summary>
		private void InsertStyles (int X, int nWidth, TFont tf)
		{
			lock (this) {
				if (nWidth == 0)
					return;
				// Only Escapement0_Orientation0 negates the width. Escapement900_0rientation2700
				// falls into the second branch with positive width, the same effect AddStyles
				// reaches through its separate branch.
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					if (tf.Shading) {
						_ssStyles.InsertShadingRect (X, -nWidth);
					} else {
						_ssStyles.InsertShadingBlank (X, -nWidth);
					}
					if (tf.UnderLine) {
						_ssStyles.InsertUnderLineRect (X, -nWidth);
					} else {
						_ssStyles.InsertUnderLineBlank (X, -nWidth);
					}
					if (tf.Rim) {
						_ssStyles.InsertRimRects (X, -nWidth);
					}
					else {
						_ssStyles.InsertRimBlank (X, -nWidth);
					}
				} else {
					if (tf.Shading) {
						_ssStyles.InsertShadingRect (X, nWidth);
					} else {
						_ssStyles.InsertShadingBlank (X, nWidth);
					}
					if (tf.UnderLine) {
						_ssStyles.InsertUnderLineRect (X, nWidth);
					} else {
						_ssStyles.InsertUnderLineBlank (X, nWidth);
					}
					if (tf.Rim) {
						_ssStyles.InsertRimRects (X, nWidth);
					}
					else {
						_ssStyles.InsertRimBlank (X, nWidth);
					}
				}
			}
		}

		/// <summary>
		/// Places a character after index.SubIndex, shifting later characters by its advance.
		/// Unlike AppendChar, only ascent and descent are merged; the other metrics are not
		/// recomputed.
		/// </summary>
		private void InsertChar (CharItem item, CharIndex index)
		{
			lock (this) {
				// Horizontal rows read selectauto at insertPage. That is the current page
				// normally, and the text's InsertCurrentPage while GText.SNOprator is set. The
				// vertical branch below reads currentpage.
				int insertPage = 0;
				if (!GText.SNOprator)
				{
					insertPage = RowItem.currentpage;
				}
				else
				{
					insertPage = _piParent._gtParent.InsertCurrentPage;
				}
				
				TFont tf = GetFont (item.FontIndex);
				FontCharacter fc = GetFontCharacter ();
				fc.SetFont (tf);
				ABC abc = fc.GetCharAbcWidths (item.Data);
				int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
				if (!VerticalText) {
					if (PageValidSize.Width <= Width + ncx)
                    {
                        if (selectauto[insertPage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + ncx <= 389)
                            {
                                if (Width + ncx < 389)
                                {
									// delegate_type picks the receiver of the new length: 0 is
									// adddelegate (only while SetLength is true), 1
									// adddelegate_preview, 2 adddelegate_print. The 1000 report on
									// refusal always goes to adddelegate.
									if (SetLength && delegate_type == 0)
										adddelegate(Width + ncx);
									else if (delegate_type == 1)
										adddelegate_preview(Width + ncx);
									else if (delegate_type == 2)
										adddelegate_print(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            if (Language == LanguageDef.zh_CN)
                                throw new Exception("内容超长！");
                            if (Language == LanguageDef.en_US)
                                throw new Exception("Segment length exceeds limit!");
                        }
                    }
                    else
                    {
                        // When the row still fits the page, a failed auto-mode test here neither
                        // reports nor throws, unlike AppendChar.
                        if (selectauto[insertPage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + ncx <= 389)
                            {
                                if (Width + ncx < 389)
                                {
									if (SetLength && delegate_type == 0)
										adddelegate(Width + ncx);
									else if (delegate_type == 1)
										adddelegate_preview(Width + ncx);
									else if (delegate_type == 2)
										adddelegate_print(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                        }
                    }
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					// The vertical branch tests Width + h, the character height, in place of ncx,
					// so the same 389 and page-width rules apply to the stacked heights.
					int h = fc.GetCharHeight ();
					// Y holds the row's baseline, which the height check and the caret below use.
					item.Y = BaseLine.Y;
					if (PageValidSize.Width <= Width + h)
                    {
                        if (selectauto[currentpage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + h <= 389)
                            {
                                if (Width + h < 389)
                                {
                                    if (SetLength && delegate_type == 0)
                                        adddelegate(Width + h);
                                    else if (delegate_type == 1)
                                        adddelegate_preview(Width + ncx);
                                    else if (delegate_type == 2)
                                        adddelegate_print(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                        else
                        {
                            if (Language == LanguageDef.zh_CN)
                                throw new Exception("内容超长！");
                            if (Language == LanguageDef.en_US)
                                throw new Exception("Segment length exceeds limit!");
                        }
                    }
                    else
                    {
                        if (selectauto[currentpage] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + h <= 389)
                            {
                                if (Width + h < 389)
                                {
                                    if (SetLength && delegate_type == 0)
                                        adddelegate(Width + h);
                                    else if (delegate_type == 1)
                                        adddelegate_preview(Width + ncx);
                                    else if (delegate_type == 2)
                                        adddelegate_print(Width + ncx);
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.zh_CN)
                                        throw new Exception("内容超长！");
                                    if (Language == LanguageDef.en_US)
                                        throw new Exception("Segment length exceeds limit!");
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.zh_CN)
                                    throw new Exception("内容超长！");
                                if (Language == LanguageDef.en_US)
                                    throw new Exception("Segment length exceeds limit!");
                            }
                        }
                    }
					// This check and the auto-mode test above read currentpage, not insertPage, so
					// only horizontal rows follow InsertCurrentPage while GText.SNOprator is set.
					if (GText.RecordFont[currentpage].Bold || GText.RecordFont[currentpage].Italic)
					{
						if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							int curBIdex = 0;
							if (GText.RecordFont[currentpage].Bold && GText.RecordFont[currentpage].Italic)
								curBIdex = 2;
							else if (GText.RecordFont[currentpage].Italic)
								curBIdex = 0;
							else if (GText.RecordFont[currentpage].Bold)
								curBIdex = 1;
							if (_piParent._gtParent.GetCharExternABCWidth((int)GetFont(item.FontIndex).FontSize, curBIdex)+item.Y - _piParent._gtParent.Position.Y > PageValidSize.Height)
							{
	                            if (Language == LanguageDef.zh_CN)
	                                throw new Exception("内容超高！");
	                            if (Language == LanguageDef.en_US)
	                                throw new Exception("Character size exceeds limit!");
							}
						}
					}
				}
				// The new character takes the slot after index: the position of the character it
				// displaces, or the row end. Y-axis modes read the Y of that point.
				item.X = GetCharPosition (index).X;
				if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 &&
				    VerticalType != VerticalTextType.Escapement900_0rientation2700) {
					item.X = GetCharPosition (index).Y;
				}
				if (index.SubIndex == -1) {
					// Inserting before the first character makes the new glyph the leading one.
					// The old A folds into B and the new A takes its place. Example: a row with
					// A=1, B=19, C=3 and a glyph with A=2, B=6, C=1 gives B = 19+1+6+1 = 27 and A
					// = 2. The total is 32, which is 23 plus the glyph's 9.
					_abcWidth.abcB += (uint)(_abcWidth.abcA + abc.abcB + abc.abcC);
					_abcWidth.abcA = abc.abcA;
					_nDefaultFontIndex = item.FontIndex;
				} else {
					// Inside the row, the inserted glyph's whole advance, bearings included, goes
					// into B. A and C stay with the end glyphs.
					_abcWidth.abcB += (uint)ncx;
				}
				// Shifts the characters that will follow the new one. This runs before the Insert
				// below, so indices from SubIndex+1 still name exactly those characters. Run after
				// the Insert, the loop would also shift the new character.
				// Escapement0_Orientation0 rows advance toward smaller X, hence the subtraction.
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					for (int i = index.SubIndex + 1; i < _charItems.Count; i++) {
						_charItems[i].X -= ncx;
					}
				} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
					// Escapement0_Orientation0 is caught by the branch above, so this arm is
					// reached only for Escapement900_0rientation2700. There the advance is the
					// character height, not the glyph width.
					for (int i = index.SubIndex + 1; i < _charItems.Count; i++) {
						_charItems[i].X += fc.GetCharHeight ();
					}
				} else {
					for (int i = index.SubIndex + 1; i < _charItems.Count; i++) {
						_charItems[i].X += ncx;
					}
				}
				
				// Ascent and descent only grow on insert. They shrink only when a delete or a font
				// change rebuilds them.
				_nExternalLeading = 0;
				_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
				_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
				
				// Inserted at SubIndex + 1, so SubIndex -1 puts it at index 0 and SubIndex 2 at
				// index 3, right after the character it follows.
				_charItems.Insert (index.SubIndex + 1, item);
				if (!VerticalText) {
					// Clip and caret follow the same per-mode rules as AppendChar but are measured
					// from the inserted character's new position, so the caret lands just after it
					// rather than at the row end.
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y,
					                            ExtentWidth + ncx, Height));
					if (!tf.Superscript) {
						SetCaret (new Point (item.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
					} else {
						SetCaret (new Point (item.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
						          new Size (2, fc.GetFontInternalHeight ()));
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					SetClipRect (new Rectangle (_ptTopLeft.X - Height, _ptTopLeft.Y,
					                            Height, ExtentWidth + ncx));
					if (!tf.Superscript) {
						SetCaret (new Point (BaseLine.X - fc.GetFontInternalDescent (), item.X + ncx), new Size (fc.GetFontInternalHeight (), 2));
					} else {
						SetCaret (new Point (_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight (), item.X + ncx),
						          new Size (fc.GetFontInternalHeight (), 2));
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y,
					                            ExtentWidth + fc.GetCharHeight (), Height));
					if (!tf.Superscript) {
						SetCaret (new Point (item.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
					} else {
						SetCaret (new Point (item.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
						          new Size (2, fc.GetFontInternalHeight ()));
					}
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					SetClipRect (new Rectangle (_ptTopLeft.X + Math.Min (0, _abcWidth.abcA), _ptTopLeft.Y,
					                            ExtentWidth + fc.GetCharHeight (), Height));
					// BaseLine.Y is the value already stored in item.Y at the top of this method,
					// so this caret matches the one AppendChar places from item.Y.
					SetCaret (new Point (item.X + fc.GetCharHeight (), BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
				} else {
					SetClipRect (new Rectangle (_ptTopLeft.X, _ptTopLeft.Y, Height, -(ExtentWidth + ncx)));
					if (!tf.Superscript) {
						SetCaret (new Point (BaseLine.X - fc.GetFontInternalAscent (), item.X - ncx), new Size (fc.GetFontInternalHeight (), 2));
					} else {
						SetCaret (new Point (_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight () - fc.GetFontInternalHeight (),
						                     item.X - ncx), new Size (fc.GetFontInternalHeight (), 2));
					}
				}
				// Style runs are inserted at the new character's position, character height wide
				// in Escapement0/900 rows and glyph advance wide elsewhere, with blank runs where
				// a style is off.
				if (VerticalText) {
					if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
						InsertStyles (item.X, fc.GetCharHeight (), tf);
					else
						InsertStyles (item.X, ncx, tf);
				} else {
					InsertStyles (item.X, ncx, tf);
				}
			}
		}

		/// <summary>
		/// index is the first character removed, unlike the "after" index of AddChar. nCnt is
		/// clamped to what remains. A negative index or a count of zero or less does nothing. index
		/// must not exceed Count.
		/// </summary>
		public void DeleteChar (int index, int nCnt)
		{
			lock (this) {
				if (index <= -1 || nCnt <= 0)
					return;
				// Example: five characters, index 3 and nCnt 10 clamp to 2, removing indices 3 and
				// 4 and leaving three characters to rebuild.
				nCnt = Math.Min (nCnt, _charItems.Count - index);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int origH = Height;
				// Emptying the row takes ascent and descent from the default font, so an empty row
				// keeps a height for the caret.
				if (index == 0 && nCnt == _charItems.Count) {
					_charItems.RemoveRange (index, nCnt);
					// A reset ABC makes Width 0, so the next append starts at the row's own X
					// again.
					_abcWidth = new ABC ();
					_ssStyles.Clear ();
					// _nDefaultFontIndex survives a full delete, so the emptied row keeps the font
					// of its old first character for its height and caret; a partial delete takes
					// it from the new first character instead.
					fc.SetFont (GetFont (_nDefaultFontIndex));
					_nExternalLeading = 0;
					_nAscent = fc.TEXTMETRIC.tmAscent;
					_nDescent = fc.TEXTMETRIC.tmDescent;
				} else {
					// A partial delete rebuilds positions, ABC, style runs, metrics and default
					// font from the remaining characters, instead of patching them.
					_charItems.RemoveRange (index, nCnt);
					int ncx = 0;
					int i = 0;
					CharItem ci = null;
					_ssStyles.Clear ();
					_abcWidth = new ABC ();
					_nAscent = 0;
					_nDescent = 0;
					_nExternalLeading = 0;
					// x starts at the row's origin on the advance axis: X for horizontal and
					// Escapement0/900 rows, Y for the others.
					int x = _ptTopLeft.X;
					if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 &&
					    VerticalType != VerticalTextType.Escapement900_0rientation2700) {
						x = _ptTopLeft.Y;
					}
					for (i = 0; i < _charItems.Count; i++) {
						ci = _charItems[i];
						// Each remaining character gets a new position, those before index
						// included, since the loop runs from 0 and builds x from the measured
						// advances.
						ci.X = x;
						tf = GetFont (ci.FontIndex);
						fc.Font = tf;
						abc = fc.GetCharAbcWidths (ci.Data);
						ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
						if (i == 0) {
							_abcWidth = abc;
							_nDefaultFontIndex = ci.FontIndex;
						} else {
							_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
							_abcWidth.abcC = abc.abcC;
						}
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
						if (VerticalText) {
							if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
								AddStyles (ci.X, fc.GetCharHeight (), tf);
							else
								AddStyles (ci.X, ncx, tf);
						} else {
							AddStyles (ci.X, ncx, tf);
						}
						// The advance per character is the glyph width subtracted for
						// Escapement0_Orientation0, the character height added for
						// Escapement900_0rientation2700, and the glyph width added for the rest.
						// Example: advances 10 and 12 from X 100 put the first three characters at
						// 100, 110 and 122.
						if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
							x -= ncx;
						} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                            || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
							// Reached only for Escapement900_0rientation2700;
							// Escapement0_Orientation0 is caught above.
							x += fc.GetCharHeight ();
						} else {
							x += ncx;
						}
					}
				}
				fc = null;
				// The height difference is reported only after the rebuild, since ascent and
				// descent may have dropped.
				if ((origH = Height - origH) != 0) {
					RowHeightChanged (origH);
				}
			}
		}

		public void DeleteRange (UpdateRange range)
		{
			lock (this) {
				// Paragraph and row indices are looked up through the parent on each call and
				// compared with the end of the sorted range.
				int nPara = GetParagraphIndex ();
				int nRow = GetRowIndex ();
				UpdateRange range1 = range.Sorted ();
				// A range ending at SubIndex -1 of this row ends before its first character, so
				// nothing here is removed.
				if (range1.EndParagraphIndex == nPara
				    && range1.EndRowIndex == nRow
				    && range1.EndSubIndex == -1) {
					return;
				}
				// The unsorted range is passed on, since GetCharsInRange sorts it itself.
				NumericRange nr = GetCharsInRange (range);
				if (nr.Minimum > nr.Maximum)
					return;
				// Deletes from the first covered character; DeleteChar clamps the count to the row
				// and reports any height change to the parent.
				DeleteChar (nr.Minimum, nr.Count);
			}
		}

		public void DrawRow (GDIDraw gd)
		{
			int internalheight = InternalHeight;
			int totalHeight = 0;
			// Rim and shading height is capped one pixel inside the page. Two-row text loses one
			// more pixel when two rows would reach the page height. Example: page height 50 and
			// InternalHeight 30 give 30, and 60 >= 49 makes it 29. A single row loses one pixel
			// when its bottom reaches PageOffset.Y + PageMargin.Height + PageValidSize.Height.
			totalHeight = Math.Min (internalheight, (int)(PageValidSize.Height - 1));
			// The else-if repeats the negated test, so exactly one of the two adjustments can
			// apply. Example for a single row: offset 0, margin 10, page height 100, row Y 95, top
			// margin 0 and totalHeight 15 give 110 <= 110, so totalHeight drops to 14.
			if (IsDoubleLineText ()) {
				if ((float)(totalHeight * 2) >= PageValidSize.Height - 1) {
					totalHeight--;
				}
			} else if (!IsDoubleLineText ()) {
				if (PageOffset.Y + PageMargin.Height + PageValidSize.Height <= _ptTopLeft.Y + _nTopMargin + totalHeight) {
					totalHeight--;
				}
			}
			int y = 0;
			if (!VerticalText) {
				// Plain characters are drawn on this baseline, while rim and shading start at the
				// top margin.
				y = BaseLine.Y;
				if (GetParagraphIndex () == 1) {
					// The rim of paragraph 1 starts one pixel lower and is one pixel shorter.
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
				} else {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
				}
				// Underline sits one descent below the baseline, a third of the descent thick
				// (descent 6 gives 2).
				_ssStyles.DrawUnderLine (gd, y + _nDescent, _nDescent / 3);
				if (_charItems.Count > 0) {
					CharItem item = null;
					// Each shading band runs from a character to the next character's position
					// plus one pixel, so neighbours overlap without a gap. The last band ends at
					// the row end.
					for (int i = 0; i < _charItems.Count - 1; i++) {
						item = _charItems[i];
						gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin, 
						                _charItems[i + 1].X + 1, _ptTopLeft.Y + _nTopMargin + totalHeight);
					}
					item = _charItems[_charItems.Count - 1];
					// The last band ends at _ptTopLeft.X + Width with no extra pixel; that end
					// includes the slant allowance of an italic last character.
					gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin,
					                _ptTopLeft.X + Width, _ptTopLeft.Y + _nTopMargin + totalHeight);
				}
				foreach (CharItem ci in _charItems) {
					gd.CurrentFont = GetFont (ci.FontIndex);
					if (!gd.CurrentFont.Superscript && !gd.CurrentFont.Subscript) {
						// Each character is drawn with its own font at its stored X and the row's
						// baseline, one TextOut per character rather than the row as one string.
						gd.TextOut (ci.X, y, ci.Data.ToString ());
					} else if (gd.CurrentFont.Superscript) {
						FontCharacter fc = GetFontCharacter ();
						fc.Font = gd.CurrentFont;
						// A superscript's baseline is set at top margin plus character height,
						// which keeps the glyph at the top of the row.
						gd.TextOut (ci.X, _ptTopLeft.Y + _nTopMargin + fc.GetCharHeight (),
						            ci.Data.ToString ());
						fc = null;
                    } 
                    else if (gd.CurrentFont.Subscript)
                    {
                        // Subscript text is drawn on the row baseline like plain text; only its
                        // font differs.
                        FontCharacter fc = GetFontCharacter();
                        fc.Font = gd.CurrentFont;
                        gd.TextOut(ci.X, y, ci.Data.ToString());
                    }
				}
			} else {
				TFont tf = null;
				if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					// In Escapement2700 rows y is the baseline's X, and the rim and underline run
					// along Y.
					y = BaseLine.X;
					_ssStyles.DrawRim (gd, _ptTopLeft.X - _nTopMargin, totalHeight, 1);
					// The underline sits half a descent from the baseline toward the smaller X and
					// is a third of the descent thick. Example: descent 6 gives an offset of 3 and
					// a thickness of 2.
					_ssStyles.DrawUnderLine (gd, y - _nDescent / 2, _nDescent / 3);
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							// In this orientation solid-clear shading is drawn as vertical hatch
							// and vertical as horizontal.
							if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
								tf.ShadingStyle = HatchStyles.HS_VERTICAL;
							else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
								tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
							// The band spans across the row from X - margin - totalHeight - 1 to X
							// - margin, and along Y from this character to one pixel past the
							// next.
							gd.DrawShading (tf, _ptTopLeft.X - _nTopMargin - totalHeight - 1,
							                item.X, _ptTopLeft.X - _nTopMargin,
							                _charItems[i + 1].X + 1);
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
							tf.ShadingStyle = HatchStyles.HS_VERTICAL;
						else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
							tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
						gd.DrawShading (tf, _ptTopLeft.X - _nTopMargin - totalHeight - 1,
						                item.X, _ptTopLeft.X - _nTopMargin,
						                _ptTopLeft.Y + Width + 1);
					}
					foreach (CharItem ci in _charItems) {
						gd.CurrentFont = GetFont (ci.FontIndex);
						if (!gd.CurrentFont.Superscript && !gd.CurrentFont.Subscript) {
							gd.TextOut (y, ci.X, ci.Data.ToString ());
						} else {
							FontCharacter fc = GetFontCharacter ();
							fc.Font = gd.CurrentFont;
							// Superscript and subscript characters both take this branch and are
							// drawn one character height in from the row's edge at X minus the top
							// margin.
							gd.TextOut (_ptTopLeft.X - _nTopMargin - fc.GetCharHeight (), ci.X, ci.Data.ToString ());
							fc = null;
                        } 
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					y = BaseLine.Y;
					int x = BaseLine.X;
					if (GetParagraphIndex () == 1) {
						_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
					} else {
						_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
					}
					_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin, 
							                _charItems[i + 1].X + 1, _ptTopLeft.Y + _nTopMargin + totalHeight);
						}
						item = _charItems[_charItems.Count - 1];
						gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin,
						                _ptTopLeft.X + Width, _ptTopLeft.Y + _nTopMargin + totalHeight);
					}
					foreach (CharItem ci in _charItems) {
						gd.CurrentFont = GetFont (ci.FontIndex);
						// Only Superscript is checked in this mode, so a subscript font is drawn
						// on the baseline like plain text.
						if (!gd.CurrentFont.Superscript) {
							gd.TextOut (ci.X, y, ci.Data.ToString ());
						} else {
							FontCharacter fc = GetFontCharacter ();
							fc.Font = gd.CurrentFont;
							gd.TextOut (ci.X, _ptTopLeft.Y + _nTopMargin + fc.GetCharHeight (),
							            ci.Data.ToString ());
							fc = null;
						}
					}
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					y = BaseLine.Y;
					int x = BaseLine.X;
					if (GetParagraphIndex () == 1) {
						_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
					} else {
						_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
					}
					_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin, 
							                _charItems[i + 1].X + 1, _ptTopLeft.Y + _nTopMargin + totalHeight);
						}
						item = _charItems[_charItems.Count - 1];
						gd.DrawShading (GetFont (item.FontIndex), item.X, _ptTopLeft.Y + _nTopMargin,
						                _ptTopLeft.X + Width, _ptTopLeft.Y + _nTopMargin + totalHeight);
					}
					foreach (CharItem ci in _charItems)
					{
						// In Escapement900_0rientation2700 Chinese characters are drawn at the
						// baseline. Others are moved along X by character height minus internal
						// leading and up by a quarter of their width. IsChineseChar_B receives the
						// kind just drawn after each character.
						if (ci.IsChineseCharacters)
						{
							gd.IsChineseChar = true;
							gd.CurrentFont = GetFont (ci.FontIndex);
							gd.TextOut (ci.X, y, ci.Data.ToString());
							gd.IsChineseChar_B = gd.IsChineseChar;
						}
						else
						{
							gd.IsChineseChar = false;
							TFont tfcurrent = GetFont(ci.FontIndex);
							FontCharacter fccurrent = GetFontCharacter(); 
							fccurrent.SetFont(tfcurrent);
							gd.CurrentFont = tfcurrent;
							gd.TextOut(ci.X + fccurrent.GetCharHeight() - fccurrent.TEXTMETRIC.tmInternalLeading,
								y - fccurrent.GetCharWidth(ci.Data)/4, ci.Data.ToString());
							gd.IsChineseChar_B = gd.IsChineseChar;
						}
					}
				} else {
					y = BaseLine.X;
					int x = _ptTopLeft.X;
					_ssStyles.DrawRim (gd, _ptTopLeft.X + _nTopMargin, totalHeight, 1);
					_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
								tf.ShadingStyle = HatchStyles.HS_VERTICAL;
							else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
								tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
							// In this mode each band runs from item.X toward the next character's
							// position minus one, a smaller Y, since positions count down from the
							// row's Y.
							gd.DrawShading (tf, _ptTopLeft.X + _nTopMargin,
							                item.X, _ptTopLeft.X + _nTopMargin + totalHeight + 1,
							                _charItems[i + 1].X - 1);
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
							tf.ShadingStyle = HatchStyles.HS_VERTICAL;
						else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
							tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
						gd.DrawShading (tf, _ptTopLeft.X + _nTopMargin,
						                item.X, _ptTopLeft.X + _nTopMargin + totalHeight + 1,
						                _ptTopLeft.Y - Width - 1);
					}
					foreach (CharItem ci in _charItems) {
						gd.CurrentFont = GetFont (ci.FontIndex);
						if (!gd.CurrentFont.Superscript) {
							gd.TextOut (y, ci.X, ci.Data.ToString ());
						} else {
							FontCharacter fc = GetFontCharacter ();
							fc.Font = gd.CurrentFont;
							gd.TextOut (_ptTopLeft.X + _nTopMargin + fc.GetCharHeight (), ci.X, ci.Data.ToString ());
							fc = null;
						}
					}
				}
			}
			// Selection is drawn last so the mask lies over text and styles.
			DrawSelection (gd);
		}

		/// <summary>
		/// Black hatch on a transparent background. Styles not listed, solid-clear among them, give
		/// a vertical hatch.
		/// </summary>
		private HatchBrush CreateBrush(HatchStyles hs)
		{
			// Each call creates a new HatchBrush, which implements IDisposable; the style names
			// map one to one onto the System.Drawing hatch styles.
			switch (hs)
			{
				case HatchStyles.HS_FDIAGONAL:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.ForwardDiagonal, Color.Black, Color.Transparent);
				case HatchStyles.HS_BDIAGONAL:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.BackwardDiagonal, Color.Black, Color.Transparent);
				case HatchStyles.HS_CROSS:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.Cross, Color.Black, Color.Transparent);
				case HatchStyles.HS_DIAGCROSS:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.DiagonalCross, Color.Black, Color.Transparent);
				case HatchStyles.HS_HORIZONTAL:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.Horizontal, Color.Black, Color.Transparent);
				default:
					return new HatchBrush (System.Drawing.Drawing2D.HatchStyle.Vertical, Color.Black, Color.Transparent);
			}
		}

		/// <summary>
		/// Same geometry as DrawRow but without shading or selection. Only superscript gets its own
		/// position; subscript is drawn like plain text.
		/// </summary>
		public void OnPreparePrinting (GDIDraw gd)
		{
			int internalheight = InternalHeight;
			int totalHeight = 0;
			// Same rim height rule as DrawRow, so printed rims match those on screen for the same
			// page size and row count.
			totalHeight = Math.Min (internalheight, (int)(PageValidSize.Height - 1));
			if (IsDoubleLineText ()) {
				if ((float)(totalHeight * 2) >= PageValidSize.Height - 1) {
					totalHeight--;
				}
			} else if (!IsDoubleLineText ()) {
				if (PageOffset.Y + PageMargin.Height + PageValidSize.Height <= _ptTopLeft.Y + _nTopMargin + totalHeight) {
					totalHeight--;
				}
			}
			int y = 0;
			if (!VerticalText) {
				y = BaseLine.Y;
				if (GetParagraphIndex () == 1) {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
				} else {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
				}
				_ssStyles.DrawUnderLine (gd, y + _nDescent, _nDescent / 3);
				foreach (CharItem ci in _charItems) {
					gd.CurrentFont = GetFont (ci.FontIndex);
					if (!gd.CurrentFont.Superscript) {
						gd.TextOut (ci.X, y, ci.Data.ToString ());
					} else {
						FontCharacter fc = GetFontCharacter ();
						fc.Font = gd.CurrentFont;
						gd.TextOut (ci.X, _ptTopLeft.Y + _nTopMargin + fc.GetCharHeight (),
						            ci.Data.ToString ());
						fc = null;
					}
				}
			} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
				y = BaseLine.X;
				_ssStyles.DrawRim (gd, _ptTopLeft.X - _nTopMargin, totalHeight, 1);
				_ssStyles.DrawUnderLine (gd, y - _nDescent / 2, _nDescent / 3);
				foreach (CharItem ci in _charItems) {
					gd.CurrentFont = GetFont (ci.FontIndex);
					if (!gd.CurrentFont.Superscript) {
						gd.TextOut (y, ci.X, ci.Data.ToString ());
					} else {
						FontCharacter fc = GetFontCharacter ();
						fc.Font = gd.CurrentFont;
						gd.TextOut (_ptTopLeft.X - _nTopMargin - fc.GetCharHeight (),
						            ci.X, ci.Data.ToString ());
						fc = null;
					}
				}
			} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
				y = BaseLine.Y;
				int x = BaseLine.X;
				if (GetParagraphIndex () == 1) {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
				} else {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
				}
				_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
				foreach (CharItem ci in _charItems) {
					gd.CurrentFont = GetFont (ci.FontIndex);
					if (!gd.CurrentFont.Superscript) {
						gd.TextOut (ci.X, y, ci.Data.ToString ());
					} else {
						FontCharacter fc = GetFontCharacter ();
						fc.Font = gd.CurrentFont;
						gd.TextOut (ci.X, _ptTopLeft.Y + _nTopMargin + fc.GetCharHeight (),
						            ci.Data.ToString ());
						fc = null;
					}
				}
			} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
				y = BaseLine.Y;
				int x = BaseLine.X;
				if (GetParagraphIndex () == 1) {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin + 1, totalHeight - 1, 1);
				} else {
					_ssStyles.DrawRim (gd, _ptTopLeft.Y + _nTopMargin, totalHeight, 1);
				}
				_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
				foreach (CharItem ci in _charItems)
				{
					if (ci.IsChineseCharacters)
					{
						gd.IsChineseChar = true;
						gd.CurrentFont = GetFont (ci.FontIndex);
						gd.TextOut (ci.X, y, ci.Data.ToString());
						gd.IsChineseChar_B = gd.IsChineseChar;
					}
					else
					{
						gd.IsChineseChar = false;
						TFont tfcurrent = GetFont(ci.FontIndex);
						FontCharacter fccurrent = GetFontCharacter(); 
						fccurrent.SetFont(tfcurrent);
						ABC abccurrent = fccurrent.GetCharAbcWidths(ci.Data);
						gd.CurrentFont = tfcurrent;
						// Example: character height 20, internal leading 4 and width 12 put the
						// character at X + 16 and 3 above the baseline.
						gd.TextOut(ci.X + fccurrent.GetCharHeight() - fccurrent.TEXTMETRIC.tmInternalLeading,
							y - fccurrent.GetCharWidth(ci.Data)/4, ci.Data.ToString());
						gd.IsChineseChar_B = gd.IsChineseChar;
					}
				}
			} else {
				y = BaseLine.X;
				int x = _ptTopLeft.X;
				_ssStyles.DrawRim (gd, _ptTopLeft.X + _nTopMargin, totalHeight, 1);
				_ssStyles.DrawUnderLine (gd, y + _nDescent / 2, _nDescent / 3);
				foreach (CharItem ci in _charItems) {
					gd.CurrentFont = GetFont (ci.FontIndex);
					if (!gd.CurrentFont.Superscript) {
						gd.TextOut (y, ci.X, ci.Data.ToString ());
					} else {
						FontCharacter fc = GetFontCharacter ();
						fc.Font = gd.CurrentFont;
						gd.TextOut (_ptTopLeft.X + _nTopMargin + fc.GetCharHeight (),
						            ci.X, ci.Data.ToString ());
						fc = null;
					}
				}
			}
		}

		/// <summary>
		/// Shading is painted directly on g, one band per shaded character. The band is
		/// InternalHeight thick and starts below the top margin, so margins stay clear. Each band
		/// reaches one pixel past the next character's position.
		/// </summary>
		public void DrawShading (System.Drawing.Graphics g)
		{
			lock (this) {
				int internalheight = InternalHeight;
				int cy = internalheight;
				int y = 0;
				TFont tf = null;
				if (!VerticalText) {
					y = BaseLine.Y;
					y = _ptTopLeft.Y + _nTopMargin;
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							if (tf.Shading) {
								// Example: characters at 100 and 112 give a band from 100 that is
								// 13 wide and InternalHeight tall, overlapping the next band by
								// one pixel.
								g.FillRectangle (CreateBrush (tf.ShadingStyle), item.X, y, _charItems[i + 1].X - item.X + 1, cy);
							}
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.Shading) {
							// The last band runs to the row end plus one pixel: row X 100, Width
							// 40 and last character at 130 give a width of 11.
							g.FillRectangle (CreateBrush (tf.ShadingStyle), item.X, y, _ptTopLeft.X + Width - item.X + 1, cy);
						}
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					y = BaseLine.X;
					y = _ptTopLeft.X + _nTopMargin;
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							if (tf.Shading) {
								if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
									tf.ShadingStyle = HatchStyles.HS_VERTICAL;
								else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
									tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
								// The band lies across the row from y - cy - 1 to y - 1, and along
								// Y from this character to one past the next.
								g.FillRectangle (CreateBrush (tf.ShadingStyle), y - cy - 1, item.X, cy,
										_charItems[i + 1].X - item.X + 1);
							}
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.Shading) {
							if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
								tf.ShadingStyle = HatchStyles.HS_VERTICAL;
							else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
								tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
							g.FillRectangle (CreateBrush(tf.ShadingStyle), y - cy - 1, item.X, cy,
								_ptTopLeft.Y + Width - item.X + 1);
						}
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 ||
				           VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					y = BaseLine.Y;
					y = _ptTopLeft.Y + _nTopMargin;
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							if (tf.Shading) {
								g.FillRectangle (CreateBrush (tf.ShadingStyle), item.X, y, _charItems[i + 1].X - item.X + 1, cy);
							}
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.Shading) {
							g.FillRectangle (CreateBrush (tf.ShadingStyle), item.X, y, _ptTopLeft.X + Width - item.X + 1, cy);
						}
					}
				} else {
					y = BaseLine.X;
					y = _ptTopLeft.X + _nTopMargin;
					if (_charItems.Count > 0) {
						CharItem item = null;
						for (int i = 0; i < _charItems.Count - 1; i++) {
							item = _charItems[i];
							tf = GetFont (item.FontIndex);
							if (tf.Shading) {
								if (tf.ShadingStyle == HatchStyles.HS_SOLIDCLEAR)
									tf.ShadingStyle = HatchStyles.HS_VERTICAL;
								else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
									tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
								// Positions decrease in this mode, so each band starts at the next
								// character and runs up to this one.
								g.FillRectangle (CreateBrush(tf.ShadingStyle), y, _charItems[i + 1].X, cy + 1, item.X - _charItems[i + 1].X);
							}
						}
						item = _charItems[_charItems.Count - 1];
						tf = GetFont (item.FontIndex);
						if (tf.Shading) {
							if (tf.ShadingStyle ==  HatchStyles.HS_SOLIDCLEAR)
								tf.ShadingStyle = HatchStyles.HS_VERTICAL;
							else if (tf.ShadingStyle == HatchStyles.HS_VERTICAL)
								tf.ShadingStyle = HatchStyles.HS_HORIZONTAL;
							// Example: row Y 300, Width 40 and last character at 270 give a band
							// from 260 that is 10 high, reaching the last character's position.
							g.FillRectangle (CreateBrush (tf.ShadingStyle), y,
							                _ptTopLeft.Y - Width, cy + 1, item.X - _ptTopLeft.Y + Width);
						}
					}
				}
			}
		}

		private void DrawSelection (GDIDraw gd)
		{
			lock (this) {
				if (gd.SelectedRange.IsEmpty () || Length == 0)
					return;
				int nPara = GetParagraphIndex ();
				int nRow = GetRowIndex ();
				if (!gd.SelectedRange.ContainsRow (nPara, nRow))
					return;
				// nStart is the character before the first selected one, with -1 meaning from the
				// row start. nEnd is the last selected character, inclusive.
				int nStart = -1;
				int nEnd = 0;
				UpdateRange range = gd.SelectedRange.Sorted ();
				// The branches choose which ends come from the range: the start row uses
				// StartSubIndex, the end row EndSubIndex, and rows inside the selection take the
				// whole row from -1 to Length - 1.
				if (nPara == range.StartParagraphIndex && nPara == range.EndParagraphIndex) {
					if (nRow == range.StartRowIndex && nRow == range.EndRowIndex) {
						nStart = range.StartSubIndex;
						nEnd = range.EndSubIndex;
					} else if (nRow == range.StartRowIndex && nRow < range.EndRowIndex) {
						nStart = range.StartSubIndex;
						nEnd = Length - 1;
					} else if (nRow > range.StartRowIndex && nRow == range.EndRowIndex) {
						nStart = -1;
						nEnd = range.EndSubIndex;
					} else {
						nStart = -1;
						nEnd = Length - 1;
					}
				} else if (nPara == range.StartParagraphIndex && nPara < range.EndParagraphIndex) {
					if (nRow == range.StartRowIndex) {
						nStart = range.StartSubIndex;
						nEnd = Length - 1;
					} else {
						nStart = -1;
						nEnd = Length - 1;
					}
				} else if (nPara > range.StartParagraphIndex && nPara == range.EndParagraphIndex) {
					if (nRow == range.EndRowIndex) {
						nStart = -1;
						nEnd = range.EndSubIndex;
					} else {
						nStart = -1;
						nEnd = Length - 1;
					}
				} else {
					nStart = -1;
					nEnd = Length - 1;
				}
				// Both -1: the selection ends before this row's first character.
				if (nEnd == -1 && nStart == -1)
					return;
				// A start at or past the last character selects nothing in this row.
				if (nStart >= Length - 1)
					return;
				nEnd = Math.Min (nEnd, Length - 1);
				Rectangle rt = new Rectangle ();
				if (!VerticalText) {
					// Example: nStart 1 and nEnd 3 shade from the position of character 2 to the
					// position of character 3 plus its width, at full row height.
					rt.X = _charItems[nStart + 1].X;
					rt.Y = _ptTopLeft.Y;
					rt.Height = Height;
					rt.Width = _charItems[nEnd].X - rt.X + GetCharWidth (nEnd);
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					rt.X = _ptTopLeft.X;
					rt.Y = _charItems[nStart + 1].X;
					// The negative width makes the mask extend left of X, matching rows that grow
					// leftward from their X.
					rt.Width = -Height;
					rt.Height = _charItems[nEnd].X - rt.Y + GetCharWidth (nEnd);
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
					rt.X = _charItems[nStart + 1].X;
					rt.Y = _ptTopLeft.Y;
					rt.Height = Height;
					rt.Width = _charItems[nEnd].X - rt.X + GetCharWidth (nEnd);
				} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					rt.X = _charItems[nStart + 1].X;
					rt.Y = _ptTopLeft.Y;
					rt.Height = Height;
					rt.Width = _charItems[nEnd].X - rt.X + GetCharWidth (nEnd);
				} else {
					rt.X = _ptTopLeft.X;
					rt.Y = _charItems[nStart + 1].X;
					rt.Width = Height;
					// Positions decrease in this mode, so the height comes out negative and the
					// mask runs upward from the first selected character past the last one.
					rt.Height = _charItems[nEnd].X - rt.Y - GetCharWidth (nEnd);
				}
				// Right and Bottom are Left + Width and Top + Height, so a negative size gives a
				// right or bottom edge before the left or top edge.
				gd.DrawSelectedMask (rt.Left, rt.Top, rt.Right, rt.Bottom);
			}
		}

		private FontCharacter GetFontCharacter ()
		{
			return _piParent.GetFontCharacter ();
		}
        
        public int GetFontCnt()
        {
            return _piParent.GetFontCnt();
        }

		private TFont GetFont (int nIndex)
		{
			return _piParent.GetFont (nIndex);
		}
        
        private int GetFontIndex (TFont tf)
		{
			return _piParent.GetFontIndex (tf);
		}

		/// <summary>
		/// -1 gives the default font. An index past the end gives the last character's font, or the
		/// default font on an empty row.
		/// </summary>
		public int GetFontIndex (CharIndex index)
		{
			// Example: three characters with fonts 4, 4 and 7: SubIndex 1 gives 4, SubIndex 5
			// gives 7, and -1 gives the default font.
			lock (this) {
				if (index.SubIndex < 0) {
					return _nDefaultFontIndex;
				} else if (index.SubIndex >= _charItems.Count) {
                    if (_charItems.Count == 0)
                        return _nDefaultFontIndex;
					return _charItems[_charItems.Count - 1].FontIndex;
				} else {
					return _charItems[index.SubIndex].FontIndex;
				}
			}
		}

		public List<int> GetFontIndexs (UpdateRange range)
		{
			lock (this) {
                List<int> lstIndexs = new List<int>();
				// An empty row gives an empty list; otherwise there is one entry per covered
				// character in row order, repeats kept.
				if (_charItems.Count != 0) {
					NumericRange nr = GetCharsInRange (range);
					for (int i = nr.Minimum; i <= nr.Maximum; i++) {
						lstIndexs.Add (_charItems[i].FontIndex);
					}
				}
                return lstIndexs;
			}
		}

        /// <summary>
        /// Drops only consecutive repeats: fonts [3,3,5,3] give [3,5,3].
        /// </summary>
        public List<int> GetFontIndexsDistinct (UpdateRange range)
		{
			lock (this) {
                List<int> lstIndexs = new List<int>();
				if (_charItems.Count != 0) {
					NumericRange nr = GetCharsInRange (range);
					for (int i = nr.Minimum; i <= nr.Maximum; i++) {
						if (lstIndexs.Count == 0) {
							lstIndexs.Add (_charItems[i].FontIndex);
						} else 
                        {
							if (lstIndexs[lstIndexs.Count - 1] != _charItems[i].FontIndex)
								lstIndexs.Add (_charItems[i].FontIndex);
						}
					}
				}
                return lstIndexs;
			}
		}
		
		private void SetClipRect (Rectangle rt)
		{
			// The rectangle is in page coordinates and, in the mode whose positions decrease,
			// carries a negative height.
			_piParent.SetClipRect (rt);
		}
		
		/// <summary>
		/// Width is the distance to the next character's position. For the last character it is the
		/// rest of Width, italic slant included. Math.Abs covers modes that advance toward smaller
		/// coordinates. An index out of range gives 0.
		/// </summary>
		public int GetCharWidth (int nIndex)
		{
			lock (this) {
				if (nIndex < 0 || nIndex >= _charItems.Count) {
					return 0;
				}
				CharItem ci = _charItems[nIndex];
				int cx = 0;
				if (nIndex == _charItems.Count - 1) {
					if (!VerticalText) {
						// Example: row X 100, Width 50 and last character at 140 give 10.
						cx = Width - (ci.X - _ptTopLeft.X);
					} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                        || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						cx = Width - (ci.X - _ptTopLeft.Y);
                    } else if (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						cx = Width - (ci.X - _ptTopLeft.X);
					} else {
						// In the decreasing-Y mode the last character is measured from the row's Y
						// down to its position.
						cx = Width - (_ptTopLeft.Y - ci.X);
					}
				} else {
					// Example: positions 100 and 112 give 12. Where a later position is smaller,
					// the difference is negative and Math.Abs returns its size.
					cx = _charItems[nIndex + 1].X - ci.X;
				}
				return Math.Abs (cx);
			}
		}

		public int GetCharWidth (CharItem item)
		{
			// A character not in this row has index -1 and so width 0.
			return GetCharWidth (_charItems.IndexOf (item));
		}
		
		private int GetRowIndex ()
		{
			return _piParent.GetRowIndex (this);
		}
		
		private int GetParagraphIndex ()
		{
			return _piParent.GetParagraphIndex ();
		}
		
		private void SetCaret (Point pt, Size size)
		{
			// Every caret move in this class passes through here, so setting NotSetCaret silences
			// them all without touching the placement code.
			if (!NotSetCaret)
				_piParent.SetCaret (pt, size);
		}
		
		/// <summary>
		/// Places the caret for the slot after index.SubIndex. An empty row gets a caret of full
		/// InternalHeight at its start. Otherwise the index is clamped to the row and -1 puts the
		/// caret before the first character.
		/// </summary>
		public void SetCaret (CharIndex index)
		{
			if (!NotSetCaret)
			{
				if (_charItems.Count == 0) {
					if (!VerticalText) {
						SetCaret (new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size (2, InternalHeight));
					} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
	                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						// X minus the top margin and InternalHeight puts the bar at the far edge
						// of the text area, since Escapement2700 rows extend leftward from their
						// X.
						SetCaret (new Point (_ptTopLeft.X - _nTopMargin - _nExternalLeading * 2 - _nAscent - _nDescent, _ptTopLeft.Y), new Size (InternalHeight, 2));
					} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
						SetCaret (new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size (2, InternalHeight));
					} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						SetCaret (new Point (_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size (2, InternalHeight));
					} else {
						SetCaret (new Point (_ptTopLeft.X + _nTopMargin, _ptTopLeft.Y), new Size (InternalHeight, 2));
					}
				} else {
					FontCharacter fc = GetFontCharacter ();
					CharItem ci = null;
					// ci is the character before the caret slot; for -1 it is the first character,
					// and the caret then goes at its start instead of after it. Indices past the
					// end use the last character.
					if (index.SubIndex <= -1) {
						ci = _charItems[0];
					} else if (index.SubIndex >= _charItems.Count) {
						ci = _charItems[_charItems.Count - 1];
					} else {
						ci = _charItems[index.SubIndex];
	                }
					fc.Font = GetFont (ci.FontIndex);
					ABC abc = fc.GetCharAbcWidths (ci.Data);
					int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					TFont tf = GetFont (ci.FontIndex);
					if (!VerticalText) {
						if (index.SubIndex == -1) {
			                SetCaret (new Point (ci.X, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						} else if (!tf.Superscript) {
							SetCaret (new Point (ci.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						} else {
							SetCaret (new Point (ci.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
							          new Size (2, fc.GetFontInternalHeight ()));
						}
			        } else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
	                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						if (index.SubIndex == -1) {
			                SetCaret (new Point (BaseLine.X - fc.GetFontInternalDescent (), ci.X), new Size (fc.GetFontInternalHeight (), 2));
						} else if (!tf.Superscript) {
							SetCaret (new Point (BaseLine.X - fc.GetFontInternalDescent (), ci.X + ncx), new Size (fc.GetFontInternalHeight (), 2));
						} else if (!tf.Subscript) {
							// Reached only for a superscript font; a font with both Superscript
							// and Subscript set gets no caret call in this mode.
							SetCaret (new Point (_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight (), ci.X + ncx), new Size (fc.GetFontInternalHeight (), 2));
						}
					} else if (VerticalType == VerticalTextType.Escapement0_Orientation0) {
						if (index.SubIndex == -1) {
			                SetCaret (new Point (ci.X, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						} else if (!tf.Superscript) {
							SetCaret (new Point (ci.X + ncx, BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						} else {
							SetCaret (new Point (ci.X + ncx, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight () - fc.GetFontInternalHeight ()), 
							          new Size (2, fc.GetFontInternalHeight ()));
						}
					} else if (VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						if (index.SubIndex == -1) {
			                SetCaret (new Point (ci.X,  BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						} else {
							// This mode moves the caret by the character height rather than ncx,
							// matching how positions advance in these rows.
							SetCaret (new Point (ci.X + fc.GetCharHeight (), BaseLine.Y - fc.GetFontInternalAscent ()), new Size (2, fc.GetFontInternalHeight ()));
						}
					} else {
						if (index.SubIndex == -1) {
			                SetCaret (new Point (BaseLine.X - fc.GetFontInternalAscent (), ci.X), new Size (fc.GetFontInternalHeight (), 2));
						} else if (!tf.Superscript) {
							SetCaret (new Point (BaseLine.X - fc.GetFontInternalAscent (), ci.X - ncx), new Size (fc.GetFontInternalHeight (), 2));
						} else {
							SetCaret (new Point (_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight () - fc.GetFontInternalHeight (), ci.X - ncx),
							                        new Size (fc.GetFontInternalHeight (), 2));
						}
					}
				}
			}
		}

		/// <summary>
		/// On an empty row, SubIndex -1 counts as the end.
		/// </summary>
		public bool IsEndOfRow (CharIndex ci)
		{
			// Example: three characters, SubIndex 2 gives true and SubIndex 3 gives false.
			if (ci.SubIndex == _charItems.Count - 1)
				return true;
			return false;
		}
       

		/// <summary>
		/// Returns the slot after which a caret at pt goes, with -1 before the first character. A
		/// point in the left half of a character snaps before it, the right half after it. Example
		/// with characters 10 wide from the row start: 24 lies in the third character and 24 &lt;=
		/// 25 gives 1; 26 gives 2.
		/// </summary>
		public int PointToSubIndex (Point pt)
		{
			lock (this) {
				int index = -1;
				if (!VerticalText) {
					// A point at or before the row start gives -1, one at or past the end gives
					// the last index, and only points in between are scanned.
					if (pt.X <= _ptTopLeft.X) {
						index = -1;
					} else if (pt.X >= _ptTopLeft.X + Width) {
						index = _charItems.Count - 1;
					} else {
						int nX = _ptTopLeft.X;
						int nCX = 0;
						int i = 0;
						for (i = 0; i < _charItems.Count; i++) {
							// Widths come from GetCharWidth, the differences of stored positions,
							// so the scan follows the drawn layout rather than re-measuring
							// glyphs.
							nCX = GetCharWidth (i);
							if (pt.X >= nX && pt.X < nX + nCX) {
								if (pt.X <= nX + nCX / 2) {
									i--;
								}
								index = i;
								break;
							}
							nX += nCX;
						}
						// When no character contains the point, the last slot is returned.
						if (index != i) {
							index = _charItems.Count - 1;
						}
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					if (pt.Y <= _ptTopLeft.Y) {
						index = -1;
					} else if (pt.Y >= _ptTopLeft.Y + Width) {
						index = _charItems.Count - 1;
					} else {
						int nY = _ptTopLeft.Y;
						int nCY = 0;
						int i = 0;
						for (i = 0; i < _charItems.Count; i++) {
							nCY = GetCharWidth (i);
							if (pt.Y >= nY && pt.Y < nY + nCY) {
								if (pt.Y <= nY + nCY / 2) {
									i--;
								}
								index = i;
								break;
							}
							nY += nCY;
						}
						if (index != i) {
							index = _charItems.Count - 1;
						}
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					if (pt.X <= _ptTopLeft.X) {
						index = -1;
					} else if (pt.X >= _ptTopLeft.X + Width) {
						index = _charItems.Count - 1;
					} else {
						int nX = _ptTopLeft.X;
						int nCX = 0;
						int i = 0;
						for (i = 0; i < _charItems.Count; i++) {
							nCX = GetCharWidth (i);
							if (pt.X >= nX && pt.X < nX + nCX) {
								if (pt.X <= nX + nCX / 2) {
									i--;
								}
								index = i;
								break;
							}
							nX += nCX;
						}
						if (index != i) {
							index = _charItems.Count - 1;
						}
					}
				} else {
					// This mode advances toward smaller Y, so the tests are mirrored.
					if (pt.Y >= _ptTopLeft.Y) {
						index = -1;
					} else if (pt.Y <= _ptTopLeft.Y - Width) {
						index = _charItems.Count - 1;
					} else {
						int nY = _ptTopLeft.Y;
						int nCY = 0;
						int i = 0;
						for (i = 0; i < _charItems.Count; i++) {
							nCY = GetCharWidth (i);
							// Example: row Y 300 and characters 10 tall: point 292 lies in the
							// first character, from 291 to 300, and 292 >= 295 fails, so the
							// result is 0; point 297 gives -1.
							if (pt.Y <= nY && pt.Y > nY - nCY) {
								if (pt.Y >= nY - nCY / 2) {
									i--;
								}
								index = i;
								break;
							}
							nY -= nCY;
						}
						if (index != i) {
							index = _charItems.Count - 1;
						}
					}
				}
				return index;
			}
		}

		/// <summary>
		/// desIndex names the character after which the pasted ones go, with -1 meaning the front.
		/// Each item is added as a Copy, not the source object. Unlike AddChar there is no length
		/// check, no RowHeightChanged, no clip or caret update.
		/// </summary>
		public void Paste (int desIndex, CharItem[] items, int srcIndex, int nCnt)
		{
			lock (this) {
				if (nCnt <= 0)
					return;
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				CharItem ci = null;
				int ncx = 0;
				int x = 0;
				if (!VerticalText) {
					// x is where the first pasted character goes: the row start for -1, the
					// position of the character after desIndex when there is one, or the row end.
					if (desIndex == -1) {
						x = _ptTopLeft.X;
					} else if (desIndex < _charItems.Count - 1) {
						x = _charItems[desIndex + 1].X;
					} else if (_charItems.Count > 0) {
						if (!GetFont (_charItems[_charItems.Count - 1].FontIndex).Italic) {
							x = _ptTopLeft.X + Width;
						} else {
							// Appending after an italic last character starts before its slant
							// allowance, as in AppendChar.
							x = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
						}
					} else {
						x = _ptTopLeft.X + Width;
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700
                    || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					if (desIndex == -1) {
						x = _ptTopLeft.Y;
					} else if (desIndex < _charItems.Count - 1) {
						x = _charItems[desIndex + 1].X;
					} else {
						// Appending in Escapement2700 rows uses the plain row end, with no italic
						// adjustment.
						x = _ptTopLeft.Y + Width;
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					if (desIndex == -1) {
						x = _ptTopLeft.X;
					} else if (desIndex < _charItems.Count - 1) {
						x = _charItems[desIndex + 1].X;
					} else if (_charItems.Count > 0) {
						if (!GetFont (_charItems[_charItems.Count - 1].FontIndex).Italic) {
							x = _ptTopLeft.X + Width;
						} else {
							x = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
						}
					} else {
						x = _ptTopLeft.X + Width;
					}
				} else {
					if (desIndex == -1) {
						x = _ptTopLeft.Y;
					} else if (desIndex < _charItems.Count - 1) {
						x = _charItems[desIndex + 1].X;
					} else {
						x = _ptTopLeft.Y - Width;
					}
				}
				// Appending follows AppendChar's ABC merge. Inserting follows InsertChar's and
				// shifts the following characters once after the loop.
				if (desIndex == _charItems.Count - 1) {
					for (int i = srcIndex; i < srcIndex + nCnt; i++) {
						ci = items[i].Copy ();
						ci.X = x;
						tf = GetFont (ci.FontIndex);
						fc.Font = tf;
						abc = fc.GetCharAbcWidths (ci.Data);
						ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
						// Pasting into an empty row takes ABC, ascent, descent and default font
						// from the first pasted character, as AppendChar does.
						if (_charItems.Count == 0) {
							_abcWidth = abc;
							_nExternalLeading = 0;
							_nAscent = fc.TEXTMETRIC.tmAscent;
							_nDescent = fc.TEXTMETRIC.tmDescent;
							_nDefaultFontIndex = ci.FontIndex;
						} else {
							_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
							_abcWidth.abcC = abc.abcC;
							_nExternalLeading = 0;
							_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
							_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
						}
						_charItems.Add (ci);
						// desIndex tracks the index of the last pasted character; the append
						// branch was chosen before the loop, so this does not change the path.
						desIndex++;
						// When the last pasted character is italic, its style runs are lengthened
						// by the slant allowance so underline and rim cover the overhang.
						if (i == srcIndex + nCnt - 1 && tf.Italic) {
							if (VerticalText) {
								if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
									AddStyles (ci.X, fc.GetCharHeight () + (int)(InternalHeight * 0.1f + 0.5f), tf);
								else
									AddStyles (ci.X, ncx + (int)(InternalHeight * 0.1f + 0.5f), tf);
							} else {
								AddStyles (ci.X, ncx + (int)(InternalHeight * 0.1f + 0.5f), tf);
							}
						} else {
							if (VerticalText) {
								if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
									AddStyles (ci.X, fc.GetCharHeight (), tf);
								else
									AddStyles (ci.X, ncx, tf);
							} else {
								AddStyles (ci.X, ncx, tf);
							}
						}
						if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
							x -= ncx;
						} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                            || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
							// Reached only for Escapement900_0rientation2700, where the advance is
							// the character height.
							x += fc.GetCharHeight ();
						} else {
							x += ncx;
						}
					}
				} else {
					int nMove = 0;
					for (int i = srcIndex; i < srcIndex + nCnt; i++) {
						ci = items[i].Copy ();
						ci.X = x;
						tf = GetFont (ci.FontIndex);
						fc.Font = tf;
						abc = fc.GetCharAbcWidths (ci.Data);
						ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);

						// Sum of pasted advances, used after the loop to shift the characters
						// behind the insertion point.
						nMove += ncx;
						// desIndex is -1 only on the first pass, since it is incremented below;
						// only the first pasted glyph becomes the leading one, and later ones fold
						// their whole advance into B.
						if (desIndex == -1) {
							_abcWidth.abcB += (uint)(_abcWidth.abcA + abc.abcB + abc.abcC);
							_abcWidth.abcA = abc.abcA;
							_nDefaultFontIndex = ci.FontIndex;
						} else {
							_abcWidth.abcB += (uint)ncx;
						}
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
						// desIndex + 1 is the slot after the previous pasted character, so the
						// pasted characters keep their order.
						_charItems.Insert (desIndex + 1, ci);
						if (VerticalText) {
							if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
								InsertStyles (ci.X, fc.GetCharHeight (), tf);
							else
								InsertStyles (ci.X, ncx, tf);
						} else {
							InsertStyles (ci.X, ncx, tf);
						}
								
						desIndex++;
						if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
							x -= ncx;
						} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                            || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
							x += fc.GetCharHeight ();
						} else {
							x += ncx;
						}
					}
					// After the loop desIndex is the last pasted index. Example: desIndex 1 and
					// three pasted characters occupy 2 to 4, and the old characters from 5 on move
					// by nMove.
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						for (int i = desIndex + 1; i < _charItems.Count; i++) {
							_charItems[i].X -= nMove;
						}
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						// In Escapement900 rows the shift is x minus the first pasted position,
						// the sum of the pasted characters' heights, instead of the summed glyph
						// advances.
						nMove = x - _charItems[desIndex + 1 - nCnt].X;
						for (int i = desIndex + 1; i < _charItems.Count; i++) {
							_charItems[i].X += nMove;
						}
					} else {
						for (int i = desIndex + 1; i < _charItems.Count; i++) {
							_charItems[i].X += nMove;
						}
					}
				}
				fc = null;
			}
		}

		public void Paste (CharIndex index, CharItem[] items, int srcIndex, int nCnt)
		{
			// SubIndex keeps its meaning of the character after which the paste goes.
			Paste (index.SubIndex, items, srcIndex, nCnt);
		}

		/// <summary>
		/// -1 selects the first character's font. Past the end, or on an empty row, the current
		/// font stays unchanged.
		/// </summary>
		public void SetCurrentFont (CharIndex index)
		{
			if (index.SubIndex < 0 || index.SubIndex >= _charItems.Count) {
				if (index.SubIndex == -1 && _charItems.Count >= 1) {
					SetCurrentFont (_charItems[0].FontIndex);
				}
			} else {
				SetCurrentFont (_charItems[index.SubIndex].FontIndex);
			}
		}

		public void SetCurrentFont (int nFontIndex)
		{
			// The current font is held by the parent, not by the row.
			_piParent.SetCurrentFont (nFontIndex);
		}
		#endregion

		#region 私有/保护/内部 方法
		/// <summary>
		/// Same effect as LocationChanged; used when Location moves an
		/// Escapement900_0rientation2700 row.
		/// </summary>
		private void LocationChanged_900 (int cx)
		{
			lock (this) {
				if (cx == 0)
					return;
				for (int i = 0; i < _charItems.Count; i++) {
					_charItems[i].X += cx;
				}
				_ssStyles.Offset (cx, 0);
			}
		}
		
		/// <summary>
		/// Shifts character positions and style runs by cx along the advance axis. Zero does
		/// nothing.
		/// </summary>
		private void LocationChanged (int cx)
		{
			lock (this) {
				if (cx == 0)
					return;
				for (int i = 0; i < _charItems.Count; i++) {
					_charItems[i].X += cx;
				}
				// Offset(cx, 0) moves the style runs by the same amount as the characters, keeping
				// them aligned with their glyphs.
				_ssStyles.Offset (cx, 0);
			}
		}
		
		/// <summary>
		/// Maps a selection to inclusive character indices in this row. The start SubIndex names
		/// the character before the first selected one, hence the +1; the end is inclusive.
		/// Example: start 1 and end 3 in this row give 2..3. Rows strictly inside the selection
		/// give 0..Length-1. Results are clamped to the row, so callers test for an empty row
		/// first. A row that the selection only passes, starting after its last character or
		/// ending before its first, gives Minimum one above Maximum: no characters.
		/// </summary>
		private NumericRange GetCharsInRange (UpdateRange range)
		{
			lock (this) {
				int nPara = GetParagraphIndex ();
				int nRow = GetRowIndex ();
				UpdateRange range1 = range.Sorted ();
				NumericRange nr = new NumericRange ();
	
				if (nPara == range1.StartParagraphIndex
				    && nPara == range1.EndParagraphIndex) {
					if (nRow == range1.StartRowIndex
					    && nRow == range1.EndRowIndex) {
						nr.Minimum = Math.Min (range1.StartSubIndex + 1, Length - 1);
						nr.Maximum = range1.EndSubIndex;
					} else if (nRow == range1.StartRowIndex
					           && nRow < range1.EndRowIndex) {
						if (range1.StartSubIndex == Length - 1)
							return new NumericRange (Length - 1, Length);
						nr.Minimum = Math.Min (range1.StartSubIndex + 1, Length - 1);
						nr.Maximum = Length - 1;
					} else if (nRow > range1.StartRowIndex
					           && nRow == range1.EndRowIndex) { 
						if (range1.EndSubIndex == -1)
							return new NumericRange (-1, 0);
						nr.Minimum = 0;
						nr.Maximum = range1.EndSubIndex;
					} else {
						nr.Minimum = 0;
						nr.Maximum = Length - 1;
					}
				} else if (nPara == range1.StartParagraphIndex
				           && nPara < range1.EndParagraphIndex) {
					if (nRow == range1.StartRowIndex) {
						if (range1.StartSubIndex == Length - 1)
							return new NumericRange (Length - 1, Length);
						nr.Minimum = Math.Min (range1.StartSubIndex + 1, Length - 1);
						nr.Maximum = Length - 1;
					} else {
						nr.Minimum = 0;
						nr.Maximum = Length - 1;
					}
				} else if (nPara > range1.StartParagraphIndex
				           && nPara == range1.EndParagraphIndex) {
					if (nRow == range1.EndRowIndex) {
						if (range1.EndSubIndex == -1)
							return new NumericRange (-1, 0);
						nr.Minimum = 0;
						nr.Maximum = range1.EndSubIndex;
					} else {
						nr.Minimum = 0;
						nr.Maximum = Length - 1;
					}
				} else {
					nr.Minimum = 0;
					nr.Maximum = Length - 1;
				}
				nr.Sort ();
				if (nr.Minimum < 0)
					nr.Minimum = 0;
				// The clamps keep both ends inside 0 to Length - 1. On an empty row Maximum
				// becomes -1 while Minimum is 0, so callers that loop from Minimum to Maximum do
				// nothing.
				nr.Maximum = Math.Min (nr.Maximum, Length - 1);
				return nr.Sorted ();
			}
		}

		/// <summary>
		/// null when the index is outside the row, including -1.
		/// </summary>
		public CharItem GetCharItem (CharIndex index)
		{
			if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count) {
				return _charItems[index.SubIndex];
			}
			return null;
		}

		public int GetCharItemIndex (CharItem item)
		{
			// -1 when the list holds no element equal to item, which GetCharWidth(CharItem) turns
			// into a width of 0.
			return _charItems.IndexOf (item);
		}

		/// <summary>
		/// Point of the slot after index: -1 gives the row start, the last index or beyond gives
		/// the row end.
		/// </summary>
		public Point GetCharPosition (CharIndex index)
		{
			lock (this) {
				if (!VerticalText) {
					if (index.SubIndex < 0) {
						return _ptTopLeft;
					} else if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1) {
						// Inside the row the slot point is the next character's stored position,
						// so no italic allowance is added there.
						return new Point (_charItems[index.SubIndex + 1].X, _ptTopLeft.Y);
					} else {
						// The row end uses Width, which includes the slant allowance of an italic
						// last character.
						return new Point (_ptTopLeft.X + Width, _ptTopLeft.Y);
					}
				} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
					if (index.SubIndex < 0) {
						// In the Escapement2700 modes the row extends leftward from its X, so its
						// left edge is X - Height.
						return new Point (_ptTopLeft.X - Height, _ptTopLeft.Y);
					} else if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1) {
						return new Point (_ptTopLeft.X - Height, _charItems[index.SubIndex + 1].X);
					} else {
						return new Point (_ptTopLeft.X - Height, _ptTopLeft.Y + Width);
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					if (index.SubIndex < 0) {
						return _ptTopLeft;
					} else if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1) {
						return new Point (_charItems[index.SubIndex + 1].X, _ptTopLeft.Y);
					} else {
						return new Point (_ptTopLeft.X + Width, _ptTopLeft.Y);
					}
				} else {
					if (index.SubIndex < 0) {
						return _ptTopLeft;
					} else if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1) {
						return new Point (_ptTopLeft.X, _charItems[index.SubIndex + 1].X);
					} else {
						// In the decreasing-Y mode the row end lies Width above the row's Y.
						return new Point (_ptTopLeft.X, _ptTopLeft.Y - Width);
					}
				}
			}
		}

		/// <summary>
		/// Region covering the selected characters at full row height; empty for an empty row.
		/// </summary>
		public Region GetCharsRgn (UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return new Region (Rectangle.Empty);
				NumericRange nr = GetCharsInRange (range);
				if (nr.Minimum > nr.Maximum)
					return new Region (Rectangle.Empty);
				Rectangle rt;
				if (!VerticalText) {
					// The region runs from the first covered character's position to the next
					// uncovered character's position, or to the row end when the range reaches the
					// last character.
					rt = new Rectangle (_charItems[nr.Minimum].X, _ptTopLeft.Y, 0, Height);
					if (nr.Maximum < _charItems.Count - 1) {
						rt.Width = _charItems[nr.Maximum + 1].X - rt.X;
					} else {
						rt.Width = Width - (rt.X - _ptTopLeft.X);
					}
				} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
					rt = new Rectangle (_charItems[nr.Minimum].X, _ptTopLeft.Y, 0, Height);
					if (nr.Maximum < _charItems.Count - 1) {
						rt.Width = _charItems[nr.Maximum + 1].X - rt.X;
					} else {
						rt.Width = Width - (rt.X - _ptTopLeft.X);
					}
				} else {
					// Every other mode, the decreasing-Y one included, builds the region to the
					// left of X, with its height measured along Y from the first covered
					// character.
					rt = new Rectangle (_ptTopLeft.X - Height, _charItems[nr.Minimum].X, Height, 0);
					if (nr.Maximum < _charItems.Count - 1) {
						rt.Height = _charItems[nr.Maximum + 1].X - rt.Y;
					} else {
						rt.Height = Width - (rt.Y - _ptTopLeft.Y);
					}
				}
				return new Region (rt);
			}
		}

		/// <summary>
		/// Word selection: extends from the character at the slot outward while CharType stays the
		/// same. The result uses the same convention as a selection, start being the character
		/// before the first. Example in "ab12" at SubIndex 1: 'b' is a letter, the start extends
		/// over 'a' to -1, '1' stops the end, and the range (-1,1) covers "ab". SubIndex must be
		/// below Length.
		/// </summary>
		public UpdateRange GetSimilarChars (CharIndex index)
		{
			lock (this) {
				if (Length == 0)
					return UpdateRange.Empty;
				// Both ends start at index; one end is then stepped so the pair brackets a real
				// character: the one after the slot for -1, otherwise the one at the slot.
				UpdateRange range = new UpdateRange (index, index);
				if (index.SubIndex == -1) {
					range.EndSubIndex++;
				} else {
					range.StartSubIndex--;
				}
				// nCT is the class of the character at EndSubIndex, which the scans in both
				// directions compare against.
				CharType nCT = GetCharType (_charItems[range.EndSubIndex].Data);
				int i = 0;
				// The start walks left over each character of class nCT and stops one before the
				// first differing character, which fits the start convention of a range.
				for (i = range.StartSubIndex; i >= 0; i--) {
					if (GetCharType (_charItems[i].Data) != nCT)
						break;
					range.StartSubIndex--;
				}
				for (i = range.EndSubIndex + 1; i < _charItems.Count; i++) {
					if (GetCharType (_charItems[i].Data) != nCT)
						break;
					range.EndSubIndex++;
				}
				return range;
			}
		}
        
        /// <summary>
        /// Same shape as GetSimilarChars without the type test. Any valid index gives start -1 and
        /// end Length-1, the whole row.
        /// </summary>
        public UpdateRange GetAllRange(CharIndex index)
        {
            lock (this)
            {
                if (Length == 0)
                    return UpdateRange.Empty;
                UpdateRange range = new UpdateRange(index, index);
                if (index.SubIndex == -1)
                {
                    range.EndSubIndex++;
                }
                else
                {
                    range.StartSubIndex--;
                }
                GetCharType(_charItems[range.EndSubIndex].Data);
                int i = 0;
                for (i = range.StartSubIndex; i >= 0; i--)
                {
                    range.StartSubIndex--;
                }
                for (i = range.EndSubIndex + 1; i < _charItems.Count; i++)
                {
                    range.EndSubIndex++;
                }
                return range;
            }
        }

		public string GetTextInRange (UpdateRange range)
		{
			lock (this) {
				UpdateRange range1 = range.Sorted ();
				int nPara = GetParagraphIndex ();
				int nRow = GetRowIndex ();
				if (_charItems.Count == 0)
					return string.Empty;
				NumericRange nr = GetCharsInRange (range);
				StringBuilder sb = new StringBuilder ();
				// Appends each covered character's Data; when Minimum is above Maximum the loop
				// runs zero times and the result is empty.
				for (int i = nr.Minimum; i <= nr.Maximum; i++) {
					sb.Append (_charItems[i].Data);
				}
				return sb.ToString ();
			}
		}

		public List<CharItem> GetCharItemsInRange (UpdateRange range)
		{
			lock (this) {
				List<CharItem> lstItems = new List<CharItem> ();
				UpdateRange range1 = range.Sorted ();
				int nPara = GetParagraphIndex ();
				int nRow = GetRowIndex ();
				if (_charItems.Count == 0)
					return lstItems;
				NumericRange nr = GetCharsInRange (range);
				for (int i = nr.Minimum; i <= nr.Maximum; i++) {
					// Each element is a Copy of the row's character, so the caller receives
					// separate objects.
					lstItems.Add (_charItems[i].Copy ());
				}
				return lstItems;
			}
		}

		/// <summary>
		/// Letters below 127 count as English; every other letter, accented Latin included, counts
		/// as Chinese. Control is tested before separator, and separator before whitespace, so a
		/// plain space is reported as Separator.
		/// </summary>
		public CharType GetCharType (char c)
		{
			if (Char.IsControl (c)) {
				return CharType.Control;
			} else if (Char.IsLetter (c)) {
				if (c < 127)
					return CharType.Letter_English;
				else
					return CharType.Letter_Chinese;
			} else if (Char.IsNumber (c)) {
				// Char.IsNumber accepts every Unicode number category, so full-width digits and
				// superscript digits such as '²' also count as Number.
				return CharType.Number;
			} else if (Char.IsSeparator (c)) {
				return CharType.Separator;
			} else if (Char.IsSymbol (c)) {
				return CharType.Symbol;
			} else if (Char.IsWhiteSpace (c)) {
				// Only whitespace that is neither control nor separator gets here; tab and newline
				// are control characters and return Control first.
				return CharType.WhiteSpace;
			} else {
				return CharType.Other;
			}
		}

		/// <summary>
		/// Rebuilds the whole row while giving the characters in range new font indices. Characters
		/// before the range are re-measured in place. Those in and after it are repositioned from
		/// the running x. ABC, metrics, style runs and default font come out of the same pass. The
		/// indices are taken from the front of lsIndexs and removed from it, so the list must hold
		/// at least as many entries as the range has characters.
		/// </summary>
		public void SetFontIndex (UpdateRange range, List<int> lsIndexs)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				// x starts at the advance origin of the row: X for horizontal and Escapement0/900
				// rows, Y otherwise.
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				// Characters before the range keep their positions; only x, metrics and styles are
				// carried forward.
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;

					ci.FontIndex = lsIndexs[0];
					lsIndexs.RemoveAt (0);
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					// i is 0 in this loop only when the range starts at the first character; that
					// character's new font then becomes the default font.
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Gives every character in range one font: a copy of font, looked up in the parent's table
		/// and added if absent. The rest is the rebuild described at SetFontIndex.
		/// </summary>
		public void SetFont (TFont font, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				// font.Copy() is what gets looked up and registered, not the caller's font object.
				tf = font.Copy ();
				fc.Font = tf;
				// The parent returns -1 when its table holds no matching font; AddFont then
				// registers the copy and gives the new index.
				int nIndex = GetFontIndex (tf);
				if (nIndex == -1) {
					nIndex = AddFont (tf);
				}

				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					ci.FontIndex = nIndex;
					// fc keeps the new font for the whole loop, since every covered character is
					// measured in it.
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					
					
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		public void SetFontAll (TFont font)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				tf = font.Copy ();
				fc.Font = tf;
				int nIndex = GetFontIndex (tf);
				if (nIndex == -1) {
					nIndex = AddFont (tf);
				}
				// There is no range here: every character is repositioned from the origin, given
				// nIndex and measured in the single new font.
				for (i = 0; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					ci.FontIndex = nIndex;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex. Characters in range get the font with familyName, registered
		/// through AddFont.
		/// </summary>
		public void SetFontFamily (string familyName, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// FamilyName is set on the object GetFont returned, then AddFont supplies the
					// index this character uses from now on.
					tf.FamilyName = familyName;
					ci.FontIndex = AddFont (tf);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex. Characters in range get their own font at fFontSize,
		/// registered through AddFont. Here the first pass also resets the positions of the
		/// characters before the range.
		/// </summary>
		public void SetFontSize (float fFontSize, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// Example: a character re-measured in a 16-point font instead of 12 gets a
					// wider advance, and x carries the difference to every character after it.
					tf.FontSize = fFontSize;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Changes only FontSize for the range; the Superscript flag is set by SetFontSuperscript.
		/// Rebuild as in SetFontIndex.
		/// </summary>
		public void SetSup (float fFontSize, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// Only FontSize changes; the character keeps the Superscript flag set by
					// SetFontSuperscript, and its new advance moves the characters after it.
					tf.FontSize = fFontSize;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Changes only FontSize for the range; the Subscript flag is set by SetFontSubscript.
		/// Rebuild as in SetFontIndex.
		/// </summary>
		public void SetSub (float fFontSize, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// As in SetSup, the size changes and the index comes from AddFont, while the
					// Subscript flag is left to SetFontSubscript.
					tf.FontSize = fFontSize;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex, since italic changes glyph widths. IsItalic keeps the last
		/// value set.
		/// </summary>
		public void SetFontItalic (bool bItalic, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// Italic glyphs can have different ABC values, so the characters after the
					// range shift by the difference in advance.
					tf.Italic = bItalic;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				IsItalic = bItalic;
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex, since bold changes glyph widths.
		/// </summary>
		public void SetFontBold (bool bBold, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// The bold font is measured afresh, and any change in advance moves the
					// characters after it.
					tf.Bold = bBold;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Underline does not change advances, so there is no re-layout. Only the font, the
		/// character's flag and its underline run change, over the width from GetCharWidth.
		/// </summary>
		public void SetFontUnderLine (bool bUnderLine, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				CharItem ci = null;
				int cx = 0;
				// Escapement0_Orientation0 rows pass negative widths, matching AddStyles.
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						tf.UnderLine = bUnderLine;
						ci.FontIndex = AddFont (tf);
						// hasunderline mirrors the font's flag on the character itself.
						ci.hasunderline = bUnderLine; //下划线标记
						// The width is the distance to the next stored position, so the run
						// matches the current layout without re-measuring the glyph.
						cx = GetCharWidth (i);
						if (tf.UnderLine) {
							_ssStyles.SetUnderLineRect (ci.X, -cx);
						} else {
							_ssStyles.EraseUnderLineRect (ci.X, -cx);
						}
					}
				} else {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						tf.UnderLine = bUnderLine;
						ci.FontIndex = AddFont (tf);
						ci.hasunderline = bUnderLine; //下划线标记
						cx = GetCharWidth (i);
						if (tf.UnderLine) {
							_ssStyles.SetUnderLineRect (ci.X, cx);
						} else {
							_ssStyles.EraseUnderLineRect (ci.X, cx);
						}
					}
				}
			}
		}

		public void SetFontSuperscript (bool bSuperscript, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					// Unlike the other rebuilds, style runs here use the glyph advance ncx in
					// every mode, and external leading is cleared once before the loops rather
					// than per character.
					AddStyles (ci.X, ncx, tf);
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					tf.Superscript = bSuperscript;
					ci.FontIndex = AddFont (tf);
					// subsup records 1 for superscript, 2 for subscript and 0 for neither, with
					// superscript winning when a font has both.
					ci.subsup = tf.Superscript ? 1 : tf.Subscript ? 2 : 0; //上下标标记
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					AddStyles (ci.X, ncx, tf);
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					AddStyles (ci.X, ncx, tf);
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		public void SetFontSubscript (bool bSubscript, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				// Here only Escapement0_Orientation0 keeps x at the row's X; every other vertical
				// mode starts from Y.
				if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					AddStyles (ci.X, ncx, tf);
					// The advance is the glyph width in every mode, subtracted only for
					// Escapement0_Orientation0.
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					tf.Subscript = bSubscript;
					ci.FontIndex = AddFont (tf);
					ci.subsup = tf.Superscript ? 1 : tf.Subscript ? 2 : 0; //上下标标记
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					AddStyles (ci.X, ncx, tf);
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					AddStyles (ci.X, ncx, tf);
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Like SetFontUnderLine for the rim: no re-layout, only the font, the flag and the rim
		/// run.
		/// </summary>
		public void SetFontRim (bool bRim, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				CharItem ci = null;
				int cx = 0;
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						tf.Rim = bRim;
						ci.FontIndex = AddFont (tf);
						// hasrim mirrors the font's flag on the character, as hasunderline does
						// for underline.
						ci.hasrim = bRim; //加框标记
						cx = GetCharWidth (i);
						if (tf.Rim) {
							_ssStyles.SetRimRect (ci.X, -cx);
						} else {
							_ssStyles.EraseRimRect (ci.X, -cx);
						}
					}
				} else {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						tf.Rim = bRim;
						ci.hasrim = bRim; //加框标记
						ci.FontIndex = AddFont (tf);
						cx = GetCharWidth (i);
						FontCharacter fc = GetFontCharacter ();
						fc.SetFont (tf);
						if (tf.Rim) {
							// Both arms make the same SetRimRect call, so
							// Escapement900_0rientation2700 rows get the same positive-width run
							// as the rest.
							if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700) {
								_ssStyles.SetRimRect (ci.X, cx);
							}
							else {
								_ssStyles.SetRimRect (ci.X, cx);
							}
						} else {
							if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
								_ssStyles.EraseRimRect (ci.X, cx);
							else
								_ssStyles.EraseRimRect (ci.X, cx);
						}
					}
				}
			}
		}

		/// <summary>
		/// Only the fonts change. Shading is drawn from each character's font at paint time, so no
		/// run is stored.
		/// </summary>
		public void SetFontShading (bool bShading, HatchStyles hsShadingStyle, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				CharItem ci = null;
				int cx = 0;
				if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						// Shading and its style are set on the font and the character takes the
						// index AddFont returns; the hatch is drawn from that font later.
						tf.Shading = bShading;
						tf.ShadingStyle = hsShadingStyle;
						ci.FontIndex = AddFont (tf);
						cx = GetCharWidth (i);
					}
				} else {
					for (int i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
						ci = _charItems[i];
						tf = GetFont (ci.FontIndex);
						tf.Shading = bShading;
						tf.ShadingStyle = hsShadingStyle;
						ci.FontIndex = AddFont (tf);
						cx = GetCharWidth (i);
					}
				}
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex with the new TextJustification on the range.
		/// </summary>
		public void SetTextJustification (float fTextJustification, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;

				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// TextJustification is changed on the character's font, which is then
					// registered and measured; the new advance moves the characters after it.
					tf.TextJustification = fTextJustification;
					ci.FontIndex = AddFont (tf);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.Font = tf;
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		/// <summary>
		/// Rebuild as in SetFontIndex with the new effect on the range.
		/// </summary>
		public void SetTextEffect (TextEffect te, UpdateRange range)
		{
			lock (this) {
				if (_charItems.Count == 0)
					return;
				NumericRange nrChar = GetCharsInRange (range);
				TFont tf = null;
				FontCharacter fc = GetFontCharacter ();
				ABC abc;
				int ncx = 0;
				int x = _ptTopLeft.X;
				if (VerticalText && 
				    (VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)) {
					x = _ptTopLeft.Y;
				}
				int i = 0;
				_abcWidth = new ABC ();
				_ssStyles.Clear ();
				_nAscent = _nDescent = _nExternalLeading = 0;
				CharItem ci = null;
				for (i = 0; i < nrChar.Minimum; i++) {
					ci = _charItems[i];
					tf = GetFont (ci.FontIndex);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Minimum; i <= nrChar.Maximum; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					// The effect is set on the font and the new index stored; fc.SetFont is used
					// here, as in SetFontFamily, where most rebuilds assign fc.Font.
					tf.Effect = te;
					ci.FontIndex = AddFont (tf);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
				for (i = nrChar.Maximum + 1; i < _charItems.Count; i++) {
					ci = _charItems[i];
					ci.X = x;
					tf = GetFont (ci.FontIndex);
					fc.SetFont (tf);
					abc = fc.GetCharAbcWidths (ci.Data);
					ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = fc.TEXTMETRIC.tmExternalLeading;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					if (VerticalText && VerticalType == VerticalTextType.Escapement0_Orientation0) {
						x -= ncx;
					} else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0
                        || VerticalType == VerticalTextType.Escapement900_0rientation2700)) {
						x += fc.GetCharHeight ();
					} else {
						x += ncx;
					}
				}
			}
		}

		public override string ToString ()
		{
			StringBuilder sb = new StringBuilder ();
			// Characters are joined through their own ToString with no separator, so an empty row
			// gives an empty string.
			foreach (CharItem ci in _charItems) {
				sb.Append (ci.ToString ());
			}
			return sb.ToString ();
		}

		/// <summary>
		/// A new array, but its elements are the row's own CharItem objects.
		/// </summary>
		public CharItem[] ToCharItemArray ()
		{
			return _charItems.ToArray ();
		}
		#endregion

		#region 内部 方法

		/// <summary>
		/// Lays the row out again for the direction now held by the parent paragraph. It moves the
		/// row to pt, clears style runs and ABC, lets the parent text realign itself, then rebuilds
		/// positions, metrics, default font and style runs from the characters.
		/// </summary>
		public void DirectionChanged (Point pt)
		{
			lock (this) {
				_ptTopLeft = pt;
				// The StyleSet's own direction is refreshed from the paragraph before its runs are
				// cleared and rebuilt below.
				_ssStyles.VerticalText = VerticalText;
				_ssStyles.VerticalType = VerticalType;
				_ssStyles.Clear ();
				_abcWidth = new ABC ();
				// The text is realigned before the characters are repositioned, so it sees this
				// row with its ABC already cleared.
				if (_piParent._gtParent.textalign == TextAlign.Center) {
					_piParent._gtParent.CenterCenter();
				}
				else if (_piParent._gtParent.textalign == TextAlign.Left) {
					// Left-aligned text is moved so the row is centred vertically in the page.
					// Example: PageOffset.Y 0, PageMargin.Height 10, PageValidSize.Height 100, row
					// Height 20 and text Position.Y 30 give 10 + 40 - 30 = 20.
					_piParent._gtParent.EndDrag (0, (int)(PageOffset.Y + PageMargin.Height + (PageValidSize.Height - Height) / 2 
					                                      - _piParent._gtParent.Position.Y + 0.5f));
				}
				int nY = 0; //临时存储下一次的x
				for (int i = 0; i < _charItems.Count; i++) {
					CharItem ci = _charItems[i];
					TFont tf = GetFont (ci.FontIndex);
					FontCharacter fc = GetFontCharacter ();
					fc.SetFont (tf);
					ABC abc = fc.GetCharAbcWidths (ci.Data);
					int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					// From the second character on, nY grows before the position is set, so it
					// holds the heights of the earlier characters: heights 20, 20 and 18 give
					// offsets 0, 20 and 40.
					if (i > 0)
						nY += fc.GetCharHeight ();
					if (!VerticalText) {
						// X is assigned before this character is merged into _abcWidth, which was
						// reset above. So Width here is the advance of the earlier characters
						// only, and the order of these two steps matters.
						ci.X = _ptTopLeft.X + Width;
					} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						ci.X = _ptTopLeft.Y + Width;
					} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						// In these modes Width sums the heights of every character in the row, not
						// just the earlier ones. So a running total, nY, is kept instead.
						ci.X = _ptTopLeft.X + nY;
					} else {
						ci.X = _ptTopLeft.Y - Width;
					}
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading =0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					fc = null;
				}
			}
		}
		
		/// <summary>
		/// Recomputes positions, metrics and style runs in place without moving the row.
		/// </summary>
		public void RealignAllText ()
		{
			lock (this) {
				_ssStyles.Clear ();
				_abcWidth = new ABC ();
				int nY = 0;
				for (int i = 0; i < _charItems.Count; i++) {
					CharItem ci = _charItems[i];
					TFont tf = GetFont (ci.FontIndex);
					FontCharacter fc = GetFontCharacter ();
					fc.SetFont (tf);
					ABC abc = fc.GetCharAbcWidths (ci.Data);
					int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (!VerticalText) {
						// As in DirectionChanged, X is set before the merge below, so Width covers
						// only the earlier characters.
						ci.X = _ptTopLeft.X + Width;
					} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						ci.X = _ptTopLeft.Y + Width;
					} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						ci.X = _ptTopLeft.X + nY;
					} else {
						ci.X = _ptTopLeft.Y - Width;
					}
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) 
							AddStyles (ci.X, fc.GetCharHeight (), tf);
						else
							AddStyles (ci.X, ncx, tf);
					} else {
						AddStyles (ci.X, ncx, tf);
					}
					// Here nY grows after the position is set, which gives the same offsets as in
					// DirectionChanged.
					nY += fc.GetCharHeight ();
					fc = null;
				}
			}
		}
		
		/// <summary>
		/// Drops the characters that no longer fit PageValidSize.Width, reserving the slant
		/// allowance for italic ones. A row that fits returns before taking the lock. Only
		/// horizontal and Escapement0/900 rows are tested; other modes only get their positions
		/// rebuilt.
		/// </summary>
		public void AutoTruncation ()
		{
			if (Width <= PageValidSize.Width)
				return;
			lock (this) {
				_ssStyles.Clear ();
				_abcWidth = new ABC ();
				int nLength = 0; //用来存储长度
				int i = 0;
				for (i = 0; i < _charItems.Count; i++) {
					CharItem ci = _charItems[i];
					TFont tf = GetFont (ci.FontIndex);
					FontCharacter fc = GetFontCharacter ();
					fc.SetFont (tf);
					ABC abc = fc.GetCharAbcWidths (ci.Data);
					int ncx = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
					if (!VerticalText) {
						if (!tf.Italic) {
							// Example: page width 100, nLength 95 and ncx 8 give 103, so this
							// character and all after it are removed.
							if (nLength + ncx > PageValidSize.Width) {
								break;
							}
						} else {
							// Example: InternalHeight 20 adds 2, so nLength 90 with ncx 9 gives
							// 101 and truncation starts at this character.
							if (nLength + ncx + (int)(InternalHeight * 0.1f + 0.5f) > PageValidSize.Width) {
								break;
							}
						}
						ci.X = _ptTopLeft.X + nLength;
					} else if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0) {
						ci.X = _ptTopLeft.Y + nLength;
					} else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
						if (!tf.Italic) {
							if (nLength + fc.GetCharHeight () > PageValidSize.Width) {
								break;
							}
						} else {
							if (nLength + fc.GetCharHeight () + (int)(InternalHeight * 0.1f + 0.5f) > PageValidSize.Width) {
								break;
							}
						}
						ci.X = _ptTopLeft.X + nLength;
					} else {
						ci.X = _ptTopLeft.Y - nLength;
					}
					if (i == 0) {
						_abcWidth = abc;
						_nExternalLeading = 0;
						_nAscent = fc.TEXTMETRIC.tmAscent;
						_nDescent = fc.TEXTMETRIC.tmDescent;
						_nDefaultFontIndex = ci.FontIndex;
					} else {
						_abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + (long)abc.abcB);
						_abcWidth.abcC = abc.abcC;
						_nExternalLeading = 0;
						_nAscent = Math.Max (_nAscent, fc.TEXTMETRIC.tmAscent);
						_nDescent = Math.Max (_nDescent, fc.TEXTMETRIC.tmDescent);
					}
					if (VerticalText) {
						if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
							nLength += fc.GetCharHeight ();
							AddStyles (ci.X, fc.GetCharHeight(), tf);
						}
						else
							{
								nLength += ncx;
								AddStyles (ci.X, ncx, tf);
							}
					} else {
						nLength += ncx;
						AddStyles (ci.X, ncx, tf);
					}
					fc = null;
				}
				// i is the first character that did not fit, or Count when all fit.
				_charItems.RemoveRange (i, _charItems.Count - i);
			}
		}

		/// <summary>
		/// Outline path of the row: each character centred in a box from its position and glyph
		/// advance, with the character height as em size.
		/// </summary>
		public GraphicsPath GetGraphicsPath ()
		{
			GraphicsPath gpath = new GraphicsPath ();
			GraphicsPath gpathChar = new GraphicsPath ();
			FontCharacter c = GetFontCharacter ();
			System.Drawing.StringFormat sf = new System.Drawing.StringFormat ();
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Center;
			Point ptBaseLine = new Point (0, BaseLine.Y);
			Rectangle rt = new Rectangle ();
			int nY = BaseLine.Y;
			ABC abc = new ABC ();
			foreach (CharItem ci in _charItems) {
				TFont tf = GetFont (ci.FontIndex);
				c.Font = tf;
				rt.X = ci.X;
				rt.Height = c.GetCharHeight ();
				abc = c.GetCharAbcWidths (ci.Data, 0f);
				rt.Width = (int)(abc.abcA + (long)abc.abcB + abc.abcC);
				// Example: baseline 50, ascent 16 and external leading 0 give a box top of 33.
				rt.Y = nY - c.TEXTMETRIC.tmAscent + c.TEXTMETRIC.tmExternalLeading - 1;
				gpathChar.Reset ();
				// The string is added with the font's family, its style cast to int and an em size
				// equal to the character height, centred in rt by sf.
				gpathChar.AddString (ci.Data.ToString (), tf.BaseFont.FontFamily, (int)tf.Style, (float)c.GetCharHeight (), rt, sf);
				// A character whose path cannot be added is left out and the rest still go in.
				try {
					gpath.AddPath (gpathChar, false);
				}
				catch {
				}
			}
			return gpath;
		}
        #endregion

        #region 内部 字段

        /// <summary>
        /// Set by the constructor and the ParentParagraph setter. Every font lookup, caret, clip
        /// and height notice goes through it, so it must not be null.
        /// </summary>
        private ParagraphItem _piParent;
		private int _nDescent = 0;
		private int _nExternalLeading = 0;
		/// <summary>
		/// A of the first glyph, C of the last, B everything between. It is all zero on an empty
		/// row.
		/// </summary>
		private ABC _abcWidth;
		/// <summary>
		/// The margins change only through Height and RowSpacingScale; Copy carries them over and
		/// MyEquals compares them.
		/// </summary>
		private int _nTopMargin = 0;
		private int _nBottomMargin = 0;
		/// <summary>
		/// Font for an empty row and for SubIndex -1. The constructor sets it from its font, and
		/// AppendChar, DeleteChar and the rebuilds set it from the first character.
		/// </summary>
		private int _nDefaultFontIndex = 0;
        #endregion

        /// <summary>
        /// True only when the text has exactly two rows.
        /// </summary>
        private bool IsDoubleLineText ()
		{
			// RowCount is read from the text that owns the parent paragraph, so the test covers
			// the whole text, not this paragraph alone.
			if (ParentParagraph.ParentText.RowCount == 2) {
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Classes used by GetCharType for word selection.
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
