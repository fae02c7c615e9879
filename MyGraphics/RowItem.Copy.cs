/*
 * Keeps one row of positioned characters in a paragraph, with its widths, font metrics, style
 * rectangles, clip area and caret in step as text is typed, pasted, deleted, restyled or
 * re-oriented. Each CharItem's X holds its place along the row, measured from the top-left X or Y
 * depending on the vertical type, and its FontIndex points into the parent's font table. Edits
 * re-measure through the parent's FontCharacter, update the running ABC width, ascent and descent,
 * then send clip, caret and height changes to the parent. Static fields shared by all rows pick
 * the page, automatic sizing and the length delegates, so they must be set before most appends and
 * inserts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using SP_Editor;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MyGraphics
{
    /// <summary>
    /// Only instance fields take part in serialization. The static delegates, page flags and caret
    /// switches declared next belong to the type, so every row in the process shares one copy of
    /// them, and a row read back from a stream still depends on whatever values they hold at that
    /// moment.
    /// </summary>
    [Serializable]
    public class RowItem
    {
        /// <summary>
        /// Delegates that are told a new row length so the page can resize with the text. They are
        /// set by the host, and delegate_type selects which one is used.
        /// </summary>
        public static AddDelegate adddelegate;
        /// <summary>
        /// AppendChar never uses this delegate. Only InsertChar calls it, and only when
        /// delegate_type is 1 and the new length stays under 389; the over-length value 1000 always
        /// goes to adddelegate instead, whatever delegate_type says.
        /// </summary>
        public static AddDelegate_preview adddelegate_preview;
        /// <summary>
        /// Used by InsertChar when delegate_type is 2, in the same cases as the preview delegate.
        /// Like the other two it is called without a null check, so it has to be assigned before an
        /// insert that reaches it.
        /// </summary>
        public static AddDelegate_print adddelegate_print;
        /// <summary>
        /// A flag per page. 1 turns on automatic page sizing, and currentpage selects the entry.
        /// </summary>
        public static int[] selectauto = null;
        /// <summary>
        /// Index into selectauto, and also into GText.RecordFont in the vertical checks. AppendChar
        /// reads selectauto at this index on every horizontal append, so selectauto must be
        /// assigned and long enough for this page before the first character is typed. InsertChar
        /// uses it too, except for horizontal text in SNOprator mode, where the text block's insert
        /// page is used instead.
        /// </summary>
        public static int currentpage = 0;
        /// <summary>
        /// 不设置光标
        /// </summary>
        public static bool NotSetCaret = false;
        /// <summary>
        /// When false, the editing delegate is not told new lengths during inserts.
        /// </summary>
        public static bool SetLength = true;
        /// <summary>
        /// 0 sends new lengths to the editing delegate, and only while SetLength is true; 1 sends
        /// them to the preview delegate and 2 to the print delegate. Any other value, or 0 with
        /// SetLength off, sends nothing for lengths under 389. The over-length value 1000 is not
        /// affected by this switch.
        /// </summary>
        public static int delegate_type = 0;
        
        /// <summary>
        /// All three delegate types take a length in the same units as Width and return an int.
        /// Every call in this class throws the returned value away, so only the side effect in the
        /// host matters.
        /// </summary>
        public delegate int AddDelegate(int length);
        public delegate int AddDelegate_preview(int length);
        public delegate int AddDelegate_print(int length);
        /// <summary>
        /// Returns the live list, not a copy. Callers that add, remove or move items through it
        /// bypass the ABC width, metric and style bookkeeping that the edit methods in this class
        /// keep together.
        /// </summary>
        public List<CharItem> charItems
        {
            get { return _charItems; }
        }
        
        /// <summary>
        /// Styles and SSStyles return the same StyleSet instance, which holds the shading,
        /// underline and rim rectangles. Copy replaces it on the new row with a copy, so rows never
        /// share one.
        /// </summary>
        public StyleSet Styles
        {
            get { return _ssStyles; }
        }

        /// <summary>
        /// Most members read orientation, page geometry, language, the font table and the
        /// FontCharacter through this parent, so it must be set before they are used. Setting it
        /// does not re-measure the row or re-map font indexes into the new parent's table.
        /// </summary>
        public ParagraphItem ParentParagraph
        {
            get { return _piParent; }
            set { _piParent = value; }
        }
        /// <summary>
        /// Get the styles' arrangment.
        /// </summary>
        /// <seealso cref="MyGraphics.StyleSet"/>
        /// <value>See Summary.</value>
        public StyleSet SSStyles
        {
            get { return _ssStyles; }
        }
        /// <summary>
        /// Only stored and passed on by Copy. No layout, drawing or measuring code in this class
        /// reads it.
        /// </summary>
        bool Fontsize_one = false;
        public bool FontSize_ONE
        {
            get { return Fontsize_one; }
            set { Fontsize_one = value; }
        }
        /// <summary>
        /// Get the text's abc structure.
        /// </summary>
        /// <seealso cref="MyGraphics.TextAPI.ABC"/>
        /// <value>See Summary.</value>
        public TextAPI.ABC ABCWidth
        {
            get { return _abcWidth; }
        }
        /// <summary>
        /// Get the text's ascent.
        /// </summary>
        /// <value>See Summary.</value>
        public int Ascent
        {
            get { return _nAscent; }
        }
        /// <summary>
        /// Get the text's descent.
        /// </summary>
        /// <value>See Summary.</value>
        public int Descent
        {
            get { return _nDescent; }
        }
        /// <summary>
        /// Get the text's external leading.
        /// </summary>
        /// <value>See Summary.</value>
        public int ExternalLeading
        {
            get { return _nExternalLeading; }
        }
        /// <summary>
        /// Get the text's top margin.
        /// </summary>
        /// <value>See Summary.</value>
        public int TopMargin
        {
            get { return _nTopMargin; }
        }
        /// <summary>
        /// Get the text's bottom margin.
        /// </summary>
        /// <value>See Summary.</value>
        public int BottomMargin
        {
            get { return _nBottomMargin; }
        }
        /// <summary>
        /// Set/Get the text's top left coordinate.
        /// </summary>
        /// <value>See Summary.</value>
        public System.Drawing.Point Location
        {
            get { return _ptTopLeft; }
            set
            {
                // An equal point returns early, so character positions and style rectangles are
                // not shifted by a zero delta.
                if (_ptTopLeft == value)
                {
                    return;
                }
                // Only the coordinate that runs along the text direction is pushed into the
                // characters' X values, because CharItem.X holds the position along the row in
                // every orientation.
                if (!VerticalText)
                {
                    // Horizontal rows shift by the X delta. A Y-only move takes the early return
                    // only when X is also unchanged; otherwise LocationChanged receives zero and
                    // returns, and only the stored point changes.
                    LocationChanged(value.X - _ptTopLeft.X);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // In the 2700 types the text runs down the page, so the Y delta moves the
                        // characters.
                        LocationChanged(value.Y - _ptTopLeft.Y);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        LocationChanged(value.X - _ptTopLeft.X);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // This type shifts by X through its own helper. The helper does the same
                        // as LocationChanged today.
                        LocationChanged_900(value.X - _ptTopLeft.X);
                    }
                    else
                    {
                        LocationChanged(value.Y - _ptTopLeft.Y);
                    }
                }
                // The new location is stored only after the characters are shifted, because the
                // delta is measured from the old value.
                _ptTopLeft = value;
            }
        }
        /// <summary>
        /// Set/Get the text's x coordinate.
        /// </summary>
        public int X
        {
            // X and Y read straight from the stored top-left point, whichever way the text runs,
            // so in the 2700 and 900/900 types X is the side across the row and Y the side along
            // it.
            get { return _ptTopLeft.X; }
            set
            {
                if (_ptTopLeft.X == value)
                {
                    return;
                }
                if (!VerticalText)
                {
                    // The characters and style rectangles move by the same delta as X, so a move
                    // of the row keeps every character at the same offset from the row start.
                    LocationChanged(value - _ptTopLeft.X);
                }
                else
                {
                    // In these types the X axis is the text direction, so an X move shifts the
                    // characters. In the other vertical types X runs across the row, so the
                    // characters' stored positions do not change.
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        LocationChanged(value - _ptTopLeft.X);
                    }
                }
                // Only the X part of the stored point changes. Y, and anything derived from it
                // such as the baseline in horizontal text, stays as it was.
                _ptTopLeft.X = value;
            }
        }
        /// <summary>
        /// Set/Get the text's y coordinate.
        /// </summary>
        public int Y
        {
            // For horizontal text and the two X-running vertical types, setting Y only records the
            // new top, because character positions are along X and drawing reads the row's Y
            // directly from this point.
            get { return _ptTopLeft.Y; }
            set
            {
                if (_ptTopLeft.Y == value)
                {
                    return;
                }
                // Horizontal text takes no branch here, since its characters are positioned along
                // X and do not change when the row moves up or down.
                if (VerticalText)
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        LocationChanged(value - _ptTopLeft.Y);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                    }
                    else
                    {
                        LocationChanged(value - _ptTopLeft.Y);
                    }
                }
                // The new Y is stored after any character shift, because the shift is worked out
                // from the old Y.
                _ptTopLeft.Y = value;
            }
        }
        /// <summary>
        /// Get the text's baseline.
        /// </summary>
        /// <value>See Summary.</value>
        public System.Drawing.Point BaseLine
        {
            get
            {
                if (!VerticalText)
                {
                    // The baseline lies below the top by the top margin, the leading and the
                    // ascent. Example: a top of 100, a margin of 2, no leading and an ascent of 18
                    // give 120.
                    return new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nExternalLeading + _nAscent);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // The 2700 types grow leftward from the top-left X, so the baseline is
                        // measured to the left of X.
                        return new Point(_ptTopLeft.X - _nTopMargin - _nExternalLeading - _nAscent, _ptTopLeft.Y);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        // Escapement0_Orientation0 takes its baseline like horizontal text, below
                        // the top by margin, leading and ascent, since it lays characters out
                        // along X.
                        return new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nExternalLeading + _nAscent);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // This type leaves the external leading out of its baseline, unlike the
                        // other horizontal-baseline cases.
                        return new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin + _nAscent);
                    }
                    else
                    {
                        // The remaining vertical type grows rightward from X, so the baseline is
                        // measured to the right.
                        return new Point(_ptTopLeft.X + _nTopMargin + _nExternalLeading + _nAscent, _ptTopLeft.Y);
                    }
                }
            }
        }
        /// <summary>
        /// Get/Set the text's height.
        /// </summary>
        /// <value>See Summary.</value>
        public int Height
        {
            // The row height counts the external leading twice, once above and once below, plus
            // the margins that the row spacing adds.
            get { return _nTopMargin + _nExternalLeading * 2 + _nAscent + _nDescent + _nBottomMargin; }
            set
            {
                // A scale of -1 means the height is set directly. Any other scale derives the
                // margins in RowSpacingScale, and this setter then does nothing.
                if (_fRowSpacingScale == -1f)
                {
                    // The comparison is against InternalHeight, so a requested height equal to or
                    // under the text's own height clears both margins and the row is never made
                    // shorter than its glyphs.
                    if (value > InternalHeight)
                    {
                        // The spare height over the internal height is split, and an odd pixel
                        // goes to the bottom margin. Example: a value of 31 with an internal
                        // height of 24 gives 7, so the top is 3 and the bottom is 4.
                        int nMargin = value - (_nExternalLeading * 2 + _nAscent + _nDescent);
                        _nTopMargin = nMargin / 2;
                        _nBottomMargin = nMargin - _nTopMargin;
                    }
                    else
                    {
                        // With margins cleared, Height equals InternalHeight. Example: ascent 18,
                        // descent 5 and no leading give a row height of 23 for any requested value
                        // up to 23.
                        _nTopMargin = 0;
                        _nBottomMargin = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Get/Set the space between two rows.
        /// </summary>
        /// <value>See Summary.</value>
        public float RowSpacingScale
        {
            get { return _fRowSpacingScale; }
            set
            {
                // Scales below 1 are ignored, except the marker -1 that hands control of the
                // height to the Height setter.
                if (value < 1.0f && value != -1.0f)
                {
                    return;
                }
                _fRowSpacingScale = value;
                // An exact scale of 1 means single spacing, so both margins are cleared and Height
                // equals InternalHeight.
                if (value == 1.0f)
                {
                    _nTopMargin = 0;
                    _nBottomMargin = 0;
                }
                else if (value == -1.0f)
                {
                    // With -1 the current margins are kept until the Height setter assigns them.
                    return;
                }
                else
                {
                    // The margin is the internal height plus 4 pixels, scaled by the excess over 1
                    // and rounded. Example: Ascent 20, Descent 5, no leading and a scale of 1.5
                    // give (29*0.5+0.5) = 15, so the top is 7 and the bottom is 8.
                    int nMargin = (int)((_nExternalLeading * 2 + _nAscent + _nDescent + 4) * (_fRowSpacingScale - 1.0f) + 0.5f);
                    // The integer division puts the smaller half on top and any odd pixel at the
                    // bottom, as the Height setter does.
                    _nTopMargin = nMargin / 2;
                    _nBottomMargin = nMargin - _nTopMargin;
                }
            }
        }
        /// <summary>
        /// Get the text's width.
        /// </summary>
        /// <value>See Summary.</value>
        public int Width
        {
            get
            {
                // The row width is the sum of the accumulated ABC parts. The insert, append and
                // relayout paths keep the leading A and trailing C of the row's end characters and
                // fold everything else into B.
                int nWidth = (int)(_abcWidth.abcA + _abcWidth.abcB + _abcWidth.abcC);
                if(_charItems.Count>0)
                {
                    // In these two vertical types the characters advance by glyph height, not by
                    // advance width, so the width is rebuilt from each character's font height.
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        nWidth = 0;
                        for (int i = 0; i < _charItems.Count; i++)
                        {
                            // Each character is measured in its own font, so mixed sizes add their
                            // own heights. The ABC total worked out above is discarded in this
                            // branch, and italic gets no extra overhang here.
                            TFont tf = GetFont(_charItems[i].FontIndex);
                            // The measurer comes from the parent on each pass and its font is set
                            // before it is read, so no earlier font setting on it is relied on.
                            FontCharacter fc = GetFontCharacter();
                            fc.SetFont(tf);
                            nWidth += fc.GetCharHeight();
                        }
                    }
                    else
                    {
                        // Italic glyphs lean past their advance width. One tenth of the internal
                        // height is added when the last character is italic. Example: an internal
                        // height of 25 adds (int)(2.5+0.5) = 3.
                        TFont tf = GetFont(_charItems[_charItems.Count - 1].FontIndex);
                        if (tf.Italic)
                        {
                            // This italic overhang is the same amount that AppendChar and Paste
                            // subtract when placing the next character after an italic one, so the
                            // two must change together.
                            nWidth += (int)(InternalHeight * 0.1f + 0.5f);
                        }
                    }
                }
                return nWidth;
            }
        }

        /// <summary>
        /// Get the text's Extent width.
        /// </summary>
        /// <value>See Summary.</value>
        public int ExtentWidth
        {
            // Unlike Width, negative overhangs are counted as positive here, so the extent covers
            // glyph ink that sticks out before the first or after the last character.
            get { return (int)(System.Math.Abs(_abcWidth.abcA) + _abcWidth.abcB + System.Math.Abs(_abcWidth.abcC)); }
        }
        /// <summary>
        /// Get the height of the text without margins.
        /// </summary>
        /// <value>See Summary.</value>
        public int InternalHeight
        {
            // InternalHeight is Height without the two margins. Example: ascent 20, descent 5 and
            // no leading give 25, and a row spacing of 1.5 would then add margins on top of that.
            get { return _nExternalLeading * 2 + _nAscent + _nDescent; }
        }
        /// <summary>
        /// Get the text's length.
        /// </summary>
        /// <value>See Summary.</value>
        public int Length
        {
            get { return _charItems.Count; }
        }

        /// <summary>
        /// Orientation is read from the parent on every access. Changing the paragraph's
        /// orientation switches the branches used here at once, while the stored character
        /// positions stay as they were until DirectionChanged or RealignAllText lays them out
        /// again.
        /// </summary>
        public bool VerticalText
        {
            get { return _piParent.VerticalText; }
        }

        public VerticalTextType VerticalType
        {
            get { return _piParent.VerticalType; }
        }

        public int DefaultFontIndex
        {
            get { return _nDefaultFontIndex; }
        }

        /// <summary>
        /// This size bounds the width checks in AppendChar and InsertChar, the cut in
        /// AutoTruncation and the height clamps in DrawRow and OnPreparePrinting.
        /// </summary>
        public SizeF PageValidSize
        {
            get { return _piParent.PageValidSize; }
        }

        public PointF PageOffset
        {
            get { return _piParent.PageOffset; }
        }

        public SizeF PageMargin
        {
            get { return _piParent.PageMargin; }
        }

        /// <summary>
        /// Only Chinese and English produce the over-length and over-height exceptions in
        /// AppendChar and InsertChar; for any other language those checks fall through and the
        /// character is placed.
        /// </summary>
        public LanguageDef Language
        {
            get { return _piParent.Language; }
        }

        /// <summary>
        /// Kept in row order. Each CharItem's X holds its position along the row in whichever axis
        /// the orientation uses, and FontIndex points into the parent's font table, so an item
        /// moved between paragraphs needs matching tables.
        /// </summary>
        public List<CharItem> _charItems = new List<CharItem>();
        /// <summary>
        /// Holds the shading, underline and rim rectangles. Append paths add to it, insert paths
        /// insert into it with blanks, and the rebuild paths clear it and add every character
        /// again, so it stays in step with the character list.
        /// </summary>
        private StyleSet _ssStyles = new StyleSet();

        private ParagraphItem _piParent = null;

        /// <summary>
        /// Running ABC width of the whole row: A is the first character's leading space, C the last
        /// character's trailing space, and B everything in between. Width sums all three, and
        /// ExtentWidth sums them with A and C taken as absolute values.
        /// </summary>
        private TextAPI.ABC _abcWidth = new TextAPI.ABC();
        /// <summary>
        /// Any constructed row replaces this start value with its default font's ascent.
        /// </summary>
        private int _nAscent = 1;
        private int _nDescent = 0;
        private int _nExternalLeading = 0;
        /// <summary>
        /// The margins are the only parts of Height beyond the font metrics. Only RowSpacingScale,
        /// the Height setter and Copy assign them; the edit methods leave them alone.
        /// </summary>
        private int _nTopMargin = 0;
        private int _nBottomMargin = 0;
        /// <summary>
        /// Top-left corner of the row. In the 2700 types the row lies left of this X and runs down
        /// from this Y; in the 900/900 type it lies right of X and runs up from Y.
        /// </summary>
        private System.Drawing.Point _ptTopLeft = Point.Empty;
        /// <summary>
        /// 1 means no extra spacing, values above 1 derive the margins from the text height, and -1
        /// hands the margins to the Height setter. Values between those are refused by the setter.
        /// </summary>
        private float _fRowSpacingScale = 1.0f;

        /// <summary>
        /// Font used when the row has no characters, when the caret sits before the first one, and
        /// to re-measure an emptied row. The rebuild paths set it to the first character's font
        /// each time.
        /// </summary>
        private int _nDefaultFontIndex = 0;

        /// <summary>
        /// The metrics come from the paragraph's shared FontCharacter set to the given font, so an
        /// empty row already has the height of its default font. The font is registered in the
        /// parent's font table, and its index becomes the default.
        /// </summary>
        internal RowItem(ParagraphItem parent, Point pt, TFont tf)
        {
            // The parent is stored first because GetFontCharacter and the font lookup both go
            // through it.
            _piParent = parent;
            _ptTopLeft = pt;
            FontCharacter fc = GetFontCharacter();
            fc.Font = tf;
            // Only ascent and descent are taken from the font; the ABC width stays empty until the
            // first character is appended, so an empty row has a Width of zero but a full height.
            _nAscent = fc.TEXTMETRIC.tmAscent;
            _nExternalLeading = 0;
            _nDescent = fc.TEXTMETRIC.tmDescent;
            //add default font index into fonttable.
            _nDefaultFontIndex = parent.GetFontIndex(tf);
            // The style set keeps its own copy of the orientation so it can lay out style
            // rectangles without going back to the paragraph.
            _ssStyles.VerticalText = tf.Vertical;
            _ssStyles.VerticalType = tf.VerticalType;
            fc = null;
        }

        /// <summary>
        /// This builds a deep copy that belongs to the given paragraph. The characters and styles
        /// are copied, not shared, and the metric fields are set after the constructor so they
        /// overwrite the values the constructor took from the default font.
        /// </summary>
        public RowItem Copy(ParagraphItem piParent)
        {
            lock (this)
            {
                // The constructor registers the default font with the target paragraph. The copied
                // fields that follow overwrite what it set, and the character copies keep their
                // old FontIndex values, so the target paragraph's font table must index the same
                // fonts as this one.
                RowItem ri = new RowItem(piParent, _ptTopLeft, GetFont(_nDefaultFontIndex));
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
                // The style rectangles are copied rather than shared, so a later clear or offset
                // on one row leaves the other row's rectangles where they were.
                ri._ssStyles = _ssStyles.Copy();
                ri.Fontsize_one = Fontsize_one;
                // Each character is copied through CharItem.Copy, so moving or restyling
                // characters in the new row leaves this row's characters unchanged.
                foreach (CharItem item in _charItems)
                {
                    ri._charItems.Add(item.Copy());
                }
                return ri;
            }
        }

        /// <summary>
        /// Both rows are compared on layout metrics, orientation and character count only.
        /// Character content and positions are not compared, and this instance is not used.
        /// </summary>
        public bool MyEquals(RowItem ri, RowItem ri_b)
        {
            // The checks go field by field and the first mismatch returns false. Equal metrics and
            // equal counts are enough for true, so two rows with the same shape but different
            // letters compare equal.
            if (ri.ABCWidth.abcA != ri_b.ABCWidth.abcA)
                return false;
            else if (ri.ABCWidth.abcB != ri_b.ABCWidth.abcB)
                return false;
            else if (ri.ABCWidth.abcC != ri_b.ABCWidth.abcC)
                return false;
            else if (ri.RowSpacingScale != ri_b.RowSpacingScale)
                return false;
            else if (ri.Ascent != ri_b.Ascent)
                return false;
            else if (ri.BottomMargin != ri_b.BottomMargin)
                return false;
            else if (ri.DefaultFontIndex != ri_b.DefaultFontIndex)
                return false;
            else if (ri.Descent != ri_b.Descent)
                return false;
            else if (ri.ExternalLeading != ri_b.ExternalLeading)
                return false;
            else if (ri.TopMargin != ri_b.TopMargin)
                return false;
            else if (ri.Styles.VerticalText != ri_b.Styles.VerticalText)
                return false;
            else if (ri.Styles.VerticalType != ri_b.Styles.VerticalType)
                return false;
            else if (ri.charItems.Count != ri_b.charItems.Count)
                return false;
            else
                return true;
        }     

        /// <summary>
        /// This returns the largest number of rim rectangles found in the first row of any
        /// paragraph. Each paragraph must have at least one row.
        /// </summary>
        private int FindRim(GText gt)
        {
            // Only row 0 of each paragraph is read, so rims in later rows are not counted. An
            // empty paragraph list gives 0, and a paragraph with no rows would make the index
            // fail.
            int rimflag = 0;
            for(int i=0;i<gt.paragraphitem.Count;i++)
                rimflag=Math.Max(gt.paragraphitem[i]._rowItems[0].SSStyles.LsRimRects.Count,rimflag);
            return rimflag;
        }


        /// <summary>
        /// Registers the font with the parent's table and returns the index that CharItem.FontIndex
        /// should hold from then on.
        /// </summary>
        private int AddFont(TFont tf)
        {
            return _piParent.AddFont(tf);
        }

        /// <summary>
        /// A SubIndex equal to the last index appends, and any other value, including -1 for the
        /// row start, inserts after that index. The parent is told only when the row height really
        /// changes.
        /// </summary>
        public void AddChar(CharItem item, CharIndex index)
        {
            lock (this)
            {
                // Height is saved before the edit so the delta measures only the new character's
                // effect on ascent and descent; the margins are not touched by either path.
                int nRowHeightSave = Height;
                // On an empty row Count-1 is -1, so an index of -1 appends there. On a non-empty
                // row -1 goes through InsertChar and places the character in front of all others.
                if (index.SubIndex == _charItems.Count - 1)
                {
                    AppendChar(item);
                }
                else
                {
                    InsertChar(item, index);
                }
                int nRowHeightDelta = Height - nRowHeightSave;
                if (nRowHeightDelta != 0)
                {
                    // A width exception from AppendChar or InsertChar leaves before this point, so
                    // no height change is reported for a rejected character.
                    RowHeightChanged(nRowHeightDelta);
                }
            }
        }

        /// <summary>
        /// The parent gets the height delta so it can move the rows below this one.
        /// </summary>
        private void RowHeightChanged(int cy)
        {
            _piParent.RowHeightChanged(this, cy);
        }

        /// <summary>
        /// This adds style rectangles for a character that is being appended. A zero width adds
        /// nothing, so empty glyphs leave no gap in the style lists.
        /// </summary>
        private void AddStyles(int X, int nWidth, TFont tf)
        {
            // Monitor locks are re-entrant, so the edit methods that already hold this row's lock
            // can call in without blocking themselves.
            lock (this)
            {
                if (nWidth == 0)
                {
                    return;
                }
                // In the 900/900 type the text advances toward smaller coordinates, so the
                // rectangles get a negative length that starts at X.
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    // Each style is added on its own, so one character can carry shading, rim and
                    // underline together, and a font with none of them adds nothing at all to the
                    // style lists.
                    if (tf.Shading)
                    {
                        _ssStyles.AddShadingRect(X, -nWidth);
                    }
                    if (tf.Rim)
                    {
                        _ssStyles.AddRimRects(X, -nWidth);
                    }
                    if (tf.UnderLine)
                    {
                        _ssStyles.AddUnderLineRect(X, -nWidth);
                    }
                }
                else if (VerticalText && VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    // This vertical type passes a positive length like horizontal text, because
                    // its positions grow along the row.
                    if (tf.Shading)
                    {
                        _ssStyles.AddShadingRect(X, nWidth);
                    }
                    if (tf.Rim)
                    {
                        _ssStyles.AddRimRects(X, nWidth);
                    }
                    if (tf.UnderLine)
                    {
                        _ssStyles.AddUnderLineRect(X, nWidth);
                    }
                }
                else
                {
                    if (tf.Shading)
                    {
                        _ssStyles.AddShadingRect(X, nWidth);
                    }
                    if (tf.Rim)
                    {
                        _ssStyles.AddRimRects(X, nWidth);
                    }
                    if (tf.UnderLine)
                    {
                        _ssStyles.AddUnderLineRect(X, nWidth);
                    }
                }
            }
        }
        /// <summary>
        /// Append a CharItem at the end of the RowItem.
        /// </summary>
        /// <param name="item">The CharItem to append.</param>
        private void AppendChar(CharItem item)
        {
            lock (this)
            {
                // The font is fetched by index, so the item must already carry an index that is
                // valid in the parent's table; nothing here registers a new font for it.
                TFont tf = GetFont(item.FontIndex);
                FontCharacter fc = GetFontCharacter();
                fc.SetFont(tf);
                // nCharWidth is the glyph's full advance A+B+C. A and C can be negative, so it can
                // be narrower than the inked part that ExtentWidth measures.
                TextAPI.ABC abc = fc.GetCharAbcWidths(item.Data);
                int nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                if (!VerticalText)
                {
                    // Width checks run before the character is placed, so an exception leaves the
                    // row unchanged. Reaching or passing the page's valid width counts as too
                    // long.
                    if (PageValidSize.Width <= Width + nCharWidth)
                    {
                        // When the current page's selectauto flag is 1, the delegate is told the
                        // new length so the page can grow. Widths of 389 or more, or pages already
                        // 389 or wider, get the value 1000 and then an exception.
                        if (selectauto[currentpage] == 1)
                        {
                            // Example with a valid width of 300 and selectauto on: a row of 280
                            // plus a character of 25 gives 305, which passes the page check, but
                            // 305 is under 389, so the delegate is told 305 and the character is
                            // then placed.
                            if ((PageValidSize.Width < 389) && (Width + nCharWidth <= 389))
                            {
                                // Exactly 389 is the one total that passes the inner test but
                                // still sends 1000 and then throws for Chinese or English
                                // paragraphs.
                                if (Width + nCharWidth < 389) adddelegate(Width + nCharWidth);
                                else
                                {
                                    // 1000 is passed before the exception so the page is resized
                                    // even though the character is rejected.
                                    adddelegate(1000);
                                    // The message follows the paragraph language. Languages other
                                    // than Chinese and English throw nothing here, so the check is
                                    // skipped for them.
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                            else
                            {
                                // Reached when the page is already 389 or wider, or the new total
                                // is over 389; the page is told 1000 before the character is
                                // rejected.
                                adddelegate(1000);
                                if (Language == LanguageDef.Chinese)
                                    throw (new Exception("内容超长！"));
                                if (Language == LanguageDef.English)
                                    throw (new Exception("Segment length exceeds limit!"));
                            }
                        }
                        else
                        {
                            // Without automatic sizing, a row that would reach or pass the valid
                            // width is rejected outright and no delegate is called.
                            if (Language == LanguageDef.Chinese)
                                throw (new Exception("内容超长！"));
                            if (Language == LanguageDef.English)
                                throw (new Exception("Segment length exceeds limit!"));
                        }
                    }
                    else
                    {
                        // Within the page width, automatic sizing still reports each new length so
                        // the page follows the text.
                        if (selectauto[currentpage] == 1)
                        {
                            // With automatic sizing on, the same 389 thresholds apply even while
                            // the row still fits, so on a page 389 or wider every append sends
                            // 1000 and throws in Chinese or English paragraphs.
                            if ((PageValidSize.Width < 389) && (Width + nCharWidth <= 389))
                            {
                                if (Width + nCharWidth < 389) adddelegate(Width + nCharWidth);
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.Chinese)
                                    throw (new Exception("内容超长！"));
                                if (Language == LanguageDef.English)
                                    throw (new Exception("Segment length exceeds limit!"));
                            }
                        }
                    }
                    // Only the last existing character's italic flag matters for the pull-back; an
                    // italic new character does not move itself, it only changes where the next
                    // one goes.
                    if (_charItems.Count > 0)
                    {
                        TFont tflast = GetFont(_charItems[_charItems.Count - 1].FontIndex);
                        if (!tflast.Italic)
                        {
                            // The new character starts where the current width ends, measured from
                            // the row's left edge.
                            item.X = _ptTopLeft.X + Width;
                        }
                        else
                        {
                            // After an italic character the next one is pulled back by the
                            // overhang that Width added, so it sits on the real advance of the
                            // last glyph.
                            item.X = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
                        }
                    }
                    else
                    {
                        item.X = _ptTopLeft.X + Width;
                    }
                }
                else
                {
                    // In the 2700 types the along-row position is measured from the top Y, and the
                    // page-width check is not applied.
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // The 2700 types use the advance width both for this position and, through
                        // Width, for the next character, measured down from the top Y with no
                        // italic pull-back.
                        item.X = _ptTopLeft.Y + Width;
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // These vertical types advance by character height, so the limit is
                        // checked against height instead of advance width.
                        int cheight = fc.GetCharHeight();
                        if (PageValidSize.Width <= Width + cheight)
                        {
                            // The same automatic sizing rules as horizontal text apply here, but
                            // the total compared is the row's summed heights plus this character's
                            // height.
                            if (selectauto[currentpage] == 1)
                            {
                                if ((PageValidSize.Width < 389) && (Width + cheight <= 389))
                                {
                                    if (Width + cheight < 389) adddelegate(Width + cheight);
                                    else
                                    {
                                        adddelegate(1000);
                                        if (Language == LanguageDef.Chinese)
                                            throw (new Exception("内容超长！"));
                                        if (Language == LanguageDef.English)
                                            throw (new Exception("Segment length exceeds limit!"));
                                    }
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                            else
                            {
                                if (Language == LanguageDef.Chinese)
                                    throw (new Exception("内容超长！"));
                                if (Language == LanguageDef.English)
                                    throw (new Exception("Segment length exceeds limit!"));
                            }
                        }
                        else
                        {
                            if (selectauto[currentpage] == 1)
                            {
                                if ((PageValidSize.Width < 389) && (Width + cheight <= 389))
                                {
                                    if (Width + cheight < 389) adddelegate(Width + cheight);
                                    else
                                    {
                                        adddelegate(1000);
                                        if (Language == LanguageDef.Chinese)
                                            throw (new Exception("内容超长！"));
                                        if (Language == LanguageDef.English)
                                            throw (new Exception("Segment length exceeds limit!"));
                                    }
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                        }
                        // The height check uses the font recorded for the current page, not the
                        // character's own font, to decide whether the bold or italic extra extent
                        // applies.
                        if (GText.RecordFont[currentpage].Bold || GText.RecordFont[currentpage].Italic)
                        {
                            // Only Escapement900_0rientation2700 runs the height check;
                            // Escapement0_Orientation0 passes straight to positioning, whatever
                            // the recorded font is.
                            if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                            {
                                // 0 means italic, 1 bold and 2 both. These values are passed on as
                                // the style selector for the extra extent width.
                                int bolditalic = 0;
                                if (GText.RecordFont[currentpage].Bold && GText.RecordFont[currentpage].Italic) bolditalic = 2;
                                else if (GText.RecordFont[currentpage].Italic) bolditalic = 0;
                                else if (GText.RecordFont[currentpage].Bold) bolditalic = 1;
                                // The character's extent plus its offset from the text block's top
                                // must fit in the page's valid height.
                                if (_piParent._gtParent.GetCharExternABCWidth((int)GetFont(item.FontIndex).FontSize, bolditalic) + item.Y - _piParent._gtParent.Position.Y > PageValidSize.Height)
                                {
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超高！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Character size exceeds limit!"));
                                }
                            }
                        }
                        // Here Width is the sum of the characters' heights, so the new character
                        // starts that far along X from the row start, with the same italic
                        // pull-back as horizontal text.
                        if (_charItems.Count > 0)
                        {
                            TFont tflast = GetFont(_charItems[_charItems.Count - 1].FontIndex);
                            if (!tflast.Italic)
                            {
                                item.X = _ptTopLeft.X + Width;
                            }
                            else
                            {
                                item.X = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
                            }
                        }
                        else
                        {
                            item.X = _ptTopLeft.X + Width;
                        }
                    }
                    else
                    {
                        // The remaining vertical type grows toward smaller Y, so the new character
                        // sits above the current end.
                        item.X = _ptTopLeft.Y - Width;
                    }
                }
                // External leading is forced to zero on every edit, so the row height comes only
                // from ascent, descent and margins.
                _nExternalLeading = 0;
                // The first character replaces the constructor's default metrics and becomes the
                // row's default font, so an emptied row starts over from this font.
                if (_charItems.Count == 0)
                {
                    // The first character's ABC width replaces the empty starting value outright,
                    // so nothing from an emptied row carries over into the new width.
                    _abcWidth = abc;
                    _nAscent = fc.TEXTMETRIC.tmAscent;
                    _nDescent = fc.TEXTMETRIC.tmDescent;
                    // Setting the default font here makes an emptied row return to the metrics of
                    // its first character when it is measured again.
                    _nDefaultFontIndex = item.FontIndex;
                }
                else
                {
                    // The running ABC width folds the previous trailing C space and the new
                    // character's A and B into the middle B part, then takes the new character's C
                    // as the row's trailing part. Example: a row with A=1, B=20, C=2 plus a
                    // character with A=1, B=8, C=3 becomes A=1, B=20+2+1+8=31, C=3, so the total
                    // width is 35.
                    _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                    _abcWidth.abcC = abc.abcC;
                    // The ascent and descent only ever grow while appending. A shrink happens only
                    // in paths that rebuild the row from zero.
                    _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                    _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                }
                // The character is added after its position and the width have been worked out,
                // because Width still describes the row without it at that point.
                _charItems.Add(item);
                if (!VerticalText)
                {
                    // The clip rectangle starts at the leftmost ink, which is earlier if the first
                    // A is negative. It adds the new character's width so the region covers the
                    // new glyph.
                    SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + nCharWidth, Height));
                    // Superscript glyphs sit at the top of the row, so the caret is placed by
                    // character height from the top instead of from the baseline.
                    if (!tf.Superscript)
                    {
                        // The caret is 2 pixels wide and as tall as the font's internal height,
                        // and it is placed right after the new character.
                        SetCaret(new Point(item.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                    }
                    else
                    {
                        // The superscript caret top is the row top plus the character height less
                        // the internal height. Example: row top 100, no margin, character height
                        // 20 and internal height 16 give a caret at 104, 16 pixels tall.
                        SetCaret(new Point(item.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        // In the 2700 types the clip area lies left of X with the row height as
                        // its width, and its length runs down along Y from the row top.
                        SetClipRect(new Rectangle(_ptTopLeft.X - Height, _ptTopLeft.Y, Height, ExtentWidth + nCharWidth));
                        if (!tf.Superscript)
                        {
                            // Here the caret is 2 pixels tall and as wide as the internal height,
                            // turned with the text, and it sits below the new character along Y.
                            SetCaret(new Point(BaseLine.X - fc.GetFontInternalDescent(), item.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                        else
                        {
                            SetCaret(new Point(_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight(), item.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        // The clip length adds the character height instead of the advance width,
                        // matching how these types advance along X.
                        SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + fc.GetCharHeight(), Height));
                        if (!tf.Superscript)
                        {
                            SetCaret(new Point(item.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                        }
                        else
                        {
                            SetCaret(new Point(item.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + fc.GetCharHeight(), Height));
                        // In this type the caret goes below the character's own Y, offset by the
                        // character height.
                        SetCaret(new Point(item.X + fc.GetCharHeight(), item.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                    }
                    else
                    {
                        // A negative height makes the clip rectangle reach upward from the
                        // top-left Y, the direction this type grows.
                        SetClipRect(new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Height, -(ExtentWidth + nCharWidth)));
                        if (!tf.Superscript)
                        {
                            // The caret goes above the new character, at its position less its
                            // width, since positions shrink along this row.
                            SetCaret(new Point(BaseLine.X - fc.GetFontInternalAscent(), item.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                        else
                        {
                            SetCaret(new Point(_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight() - fc.GetFontInternalHeight(), item.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                    }
                }
                // Style rectangles in these types use the character height as their length, to
                // match how the characters advance.
                if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    AddStyles(item.X, fc.GetCharHeight(), tf);
                else
                    AddStyles(item.X, nCharWidth, tf);
                fc = null;
            }
        }

        /// <summary>
        /// Unlike AddStyles, insertion also adds blank entries for styles the font does not use.
        /// This keeps the shading, underline and rim lists aligned with the character positions
        /// after the insertion point.
        /// </summary>
        private void InsertStyles(int X, int nWidth, TFont tf)
        {
            lock (this)
            {
                // A zero length inserts nothing at all, not even blanks, so a zero-width character
                // leaves no entry in any of the three lists.
                if (nWidth == 0)
                {
                    return;
                }
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    if (tf.Shading)
                    {
                        _ssStyles.InsertShadingRect(X, -nWidth);
                    }
                    else
                    {
                        // The blank takes the same length as a real entry, so entries for later
                        // characters stay at the same list positions they had before the insert.
                        _ssStyles.InsertShadingBlank(X, -nWidth);
                    }
                    if (tf.UnderLine)
                    {
                        _ssStyles.InsertUnderLineRect(X, -nWidth);
                    }
                    else
                    {
                        _ssStyles.InsertUnderLineBlank(X, -nWidth);
                    }
                    if (tf.Rim)
                    {
                        _ssStyles.InsertRimRects(X, -nWidth);
                    }
                    else
                    {
                        _ssStyles.InsertRimBlank(X, -nWidth);
                    }
                }
                else
                {
                    if (tf.Shading)
                    {
                        _ssStyles.InsertShadingRect(X, nWidth);
                    }
                    else
                    {
                        _ssStyles.InsertShadingBlank(X, nWidth);
                    }
                    if (tf.UnderLine)
                    {
                        _ssStyles.InsertUnderLineRect(X, nWidth);
                    }
                    else
                    {
                        _ssStyles.InsertUnderLineBlank(X, nWidth);
                    }
                    if (tf.Rim)
                    {
                        _ssStyles.InsertRimRects(X, nWidth);
                    }
                    else
                    {
                        _ssStyles.InsertRimBlank(X, nWidth);
                    }
                }
            }
        }
        /// <summary>
        /// Insert a CharItem after the CharIndex index.
        /// </summary>
        private void InsertChar(CharItem item, CharIndex index)
        {
            lock (this)
            {
                // indexprint picks the selectauto entry for the horizontal checks only; the
                // vertical checks in this method always read currentpage.
                int indexprint = 0;
                // In SNOprator mode the page index comes from the text block's insert page instead
                // of the shared current page.
                if (!GText.SNOprator) indexprint = currentpage; else indexprint = _piParent._gtParent.InsertCurrentPage;
                TFont tf = GetFont(item.FontIndex);
                FontCharacter fc = GetFontCharacter();
                fc.SetFont(tf);
                TextAPI.ABC abc = fc.GetCharAbcWidths(item.Data);
                int nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                if (!VerticalText)
                {
                    // Width is still the row without the new character, so Width plus nCharWidth
                    // is the row width after the insert, the same total AppendChar tests.
                    if (PageValidSize.Width <= Width + nCharWidth)
                    {
                        if (selectauto[indexprint] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + nCharWidth <= 389)
                            {
                                if (Width + nCharWidth < 389)
                                {
                                    // Which delegate gets the new length depends on delegate_type:
                                    // 0 for editing (only when SetLength is set), 1 for preview
                                    // and 2 for printing.
                                    if (SetLength && delegate_type == 0) adddelegate(Width + nCharWidth);
                                    else if (delegate_type == 1)
                                    {
                                        adddelegate_preview(Width + nCharWidth);
                                    }
                                    else if (delegate_type == 2)
                                    {
                                        adddelegate_print(Width + nCharWidth);
                                    }
                                }
                                else
                                {
                                    // The 1000 value always goes to the editing delegate, whatever
                                    // delegate_type and SetLength say.
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                            else
                            {
                                adddelegate(1000);
                                if (Language == LanguageDef.Chinese)
                                    throw (new Exception("内容超长！"));
                                if (Language == LanguageDef.English)
                                    throw (new Exception("Segment length exceeds limit!"));
                            }
                        }
                        else
                        {
                            if (Language == LanguageDef.Chinese)
                                throw (new Exception("内容超长！"));
                            if (Language == LanguageDef.English)
                                throw (new Exception("Segment length exceeds limit!"));
                        }
                    }
                    else
                    {
                        // In the in-width case there is no else here, so unlike AppendChar a page
                        // 389 or wider lets the character in without sending 1000 or throwing.
                        if (selectauto[indexprint] == 1)
                        {
                            if (PageValidSize.Width < 389 && Width + nCharWidth <= 389)
                            {
                                if (Width + nCharWidth < 389)
                                {
                                    if (SetLength && delegate_type == 0) adddelegate(Width + nCharWidth);
                                    else if (delegate_type == 1)
                                    {
                                        adddelegate_preview(Width + nCharWidth);
                                    }
                                    else if (delegate_type == 2)
                                    {
                                        adddelegate_print(Width + nCharWidth);
                                    }
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                        }                      
                    }
                }
                else
                {
                    // Only these two vertical types are width-checked; the 2700 and 900/900 types
                    // insert without any limit.
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        int cheight = fc.GetCharHeight();
                        if (PageValidSize.Width <= Width + cheight)
                        {
                            if (selectauto[currentpage] == 1)
                            {
                                if (PageValidSize.Width < 389 && Width + cheight <= 389)
                                {
                                    if (Width + cheight < 389)
                                    {
                                        if (SetLength && delegate_type == 0) adddelegate(Width + cheight);
                                        else if (delegate_type == 1)
                                        {
                                            adddelegate_preview(Width + nCharWidth);
                                        }
                                        else if (delegate_type == 2)
                                        {
                                            adddelegate_print(Width + nCharWidth);
                                        }
                                    }
                                    else
                                    {
                                        adddelegate(1000);
                                        if (Language == LanguageDef.Chinese)
                                            throw (new Exception("内容超长！"));
                                        if (Language == LanguageDef.English)
                                            throw (new Exception("Segment length exceeds limit!"));
                                    }
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }
                            else
                            {
                                if (Language == LanguageDef.Chinese)
                                    throw (new Exception("内容超长！"));
                                if (Language == LanguageDef.English)
                                    throw (new Exception("Segment length exceeds limit!"));
                            }
                        }
                        else
                        {
                            if (selectauto[currentpage] == 1)
                            {
                                if (PageValidSize.Width < 389 && Width + cheight <= 389)
                                {
                                    if (Width + cheight < 389)
                                    {
                                        if (SetLength && delegate_type == 0) adddelegate(Width + cheight);
                                        else if (delegate_type == 1)
                                        {
                                            adddelegate_preview(Width + nCharWidth);
                                        }
                                        else if (delegate_type == 2)
                                        {
                                            adddelegate_print(Width + nCharWidth);
                                        }
                                    }
                                    else
                                    {
                                        adddelegate(1000);
                                        if (Language == LanguageDef.Chinese)
                                            throw (new Exception("内容超长！"));
                                        if (Language == LanguageDef.English)
                                            throw (new Exception("Segment length exceeds limit!"));
                                    }
                                }
                                else
                                {
                                    adddelegate(1000);
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超长！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Segment length exceeds limit!"));
                                }
                            }                           
                        }
                        // Same height check as AppendChar. It runs before the character is placed,
                        // so item.Y is whatever the caller gave the item.
                        if (GText.RecordFont[currentpage].Bold || GText.RecordFont[currentpage].Italic)
                        {
                            if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                            {
                                int bolditalic = 0;
                                if (GText.RecordFont[currentpage].Bold && GText.RecordFont[currentpage].Italic) bolditalic = 2;
                                else if (GText.RecordFont[currentpage].Italic) bolditalic = 0;
                                else if (GText.RecordFont[currentpage].Bold) bolditalic = 1;
                                if (_piParent._gtParent.GetCharExternABCWidth((int)GetFont(item.FontIndex).FontSize, bolditalic) + item.Y - _piParent._gtParent.Position.Y > PageValidSize.Height)
                                {
                                    if (Language == LanguageDef.Chinese)
                                        throw (new Exception("内容超高！"));
                                    if (Language == LanguageDef.English)
                                        throw (new Exception("Character size exceeds limit!"));
                                }
                            }
                        }
                    }
                }
                // The new character takes the position after the CharIndex. In the two Y-running
                // vertical types the Y coordinate of that position is the along-row value.
                item.X = GetCharPosition(index).X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    item.X = GetCharPosition(index).Y;
                }
                // Inserting at -1 places the character first, so it becomes the row's default
                // font.
                if (index.SubIndex == -1)
                {
                    // When the character goes in front of the row, the old leading A space is
                    // folded into B and the new character's A becomes the row's leading part.
                    // Example: a row with A=2, B=30, C=1 plus a character with A=1, B=8, C=2
                    // becomes A=1, B=30+2+8+2=42, C=1.
                    _abcWidth.abcB += (uint)(_abcWidth.abcA + abc.abcB + abc.abcC);
                    _abcWidth.abcA = abc.abcA;
                    _nDefaultFontIndex = item.FontIndex;
                }
                else
                {
                    // An insertion in the middle adds the character's full A+B+C width to B, so
                    // the row's outer A and C stay as they were.
                    _abcWidth.abcB += (uint)(nCharWidth);
                }
                // The following characters move by the new character's advance. In the 900/900
                // type they move toward smaller coordinates.
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    for (int i = index.SubIndex + 1; i < _charItems.Count; i++)
                    {
                        _charItems[i].X -= nCharWidth;
                    }
                }
                else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                {
                    for (int i = index.SubIndex + 1; i < _charItems.Count; i++)
                    {
                        // fc still holds the new character's font, so every later character moves
                        // by the new character's height, not by its own.
                        _charItems[i].X += fc.GetCharHeight();
                    }
                }
                else
                {
                    for (int i = index.SubIndex + 1; i < _charItems.Count; i++)
                    {
                        _charItems[i].X += nCharWidth;
                    }
                }
                _nExternalLeading = 0;
                // On insert, ascent and descent can only grow; a small character in a tall row
                // leaves them as they were.
                _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                // The insert happens after the following characters have moved, so
                // index.SubIndex+1 is the new character's place and is not shifted twice.
                _charItems.Insert(index.SubIndex + 1, item);
                // Clip and caret are set after the list and ABC width are updated, so BaseLine,
                // Height and ExtentWidth read here already include the new character.
                if (!VerticalText)
                {
                    SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + nCharWidth, Height));
                    if (!tf.Superscript)
                    {
                        SetCaret(new Point(item.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                    }
                    else
                    {
                        SetCaret(new Point(item.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        SetClipRect(new Rectangle(_ptTopLeft.X - Height, _ptTopLeft.Y, Height, ExtentWidth + nCharWidth));
                        if (!tf.Superscript)
                        {
                            SetCaret(new Point(BaseLine.X - fc.GetFontInternalDescent(), item.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                        else
                        {
                            SetCaret(new Point(_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight(), item.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + fc.GetCharHeight(), Height));
                        if (!tf.Superscript)
                        {
                            SetCaret(new Point(item.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                        }
                        else
                        {
                            SetCaret(new Point(item.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        SetClipRect(new Rectangle(_ptTopLeft.X + Math.Min(0, _abcWidth.abcA), _ptTopLeft.Y, ExtentWidth + fc.GetCharHeight(), Height));
                        // Unlike AppendChar, this type places the insert caret from the row
                        // baseline rather than from the character's own Y.
                        SetCaret(new Point(item.X + fc.GetCharHeight(), BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                    }
                    else
                    {
                        SetClipRect(new Rectangle(_ptTopLeft.X, _ptTopLeft.Y, Height, -(ExtentWidth + nCharWidth)));
                        if (!tf.Superscript)
                        {
                            SetCaret(new Point(BaseLine.X - fc.GetFontInternalAscent(), item.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                        else
                        {
                            SetCaret(new Point(_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight() - fc.GetFontInternalHeight(), item.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                        }
                    }
                }
                // The inserted style length matches the advance used to shift later characters, so
                // the style lists and positions move together.
                if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    InsertStyles(item.X, fc.GetCharHeight(), tf);
                else
                    InsertStyles(item.X, nCharWidth, tf);
                fc = null;
            }
        }

        /// <summary>
        /// nCnt is clamped to the characters from index onward. A negative index or a count of zero
        /// or less does nothing.
        /// </summary>
        public void DeleteChar(int index, int nCnt)
        {
            lock (this)
            {
                if (index <= -1 || nCnt <= 0)
                {
                    return;
                }
                // Example: ten characters, index 7 and nCnt 5 give min(5, 3) = 3, so indexes 7 to
                // 9 are removed.
                nCnt = Math.Min(nCnt, _charItems.Count - index);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nRowHeightSave = Height;
                // Removing every character resets the metrics to the default font, so an empty row
                // keeps a usable height and caret.
                if (index == 0 && nCnt == _charItems.Count)
                {
                    _charItems.RemoveRange(index, nCnt);
                    _abcWidth = new TextAPI.ABC();
                    _ssStyles.Clear();
                    // The emptied row is measured with the font recorded as its default, so its
                    // height and caret follow that font.
                    fc.SetFont(GetFont(_nDefaultFontIndex));
                    _nExternalLeading = 0;
                    _nAscent = fc.TEXTMETRIC.tmAscent;
                    _nDescent = fc.TEXTMETRIC.tmDescent;
                }
                else
                {
                    // A partial delete rebuilds positions, ABC width, metrics and styles from the
                    // start, because any removed character can change the offsets of all later
                    // ones.
                    _charItems.RemoveRange(index, nCnt);
                    int nWidth = 0, nCharWidth = 0;
                    CharItem item = null;
                    _ssStyles.Clear();
                    _abcWidth = new TextAPI.ABC();
                    // Ascent and descent start at zero and become the maximum over the remaining
                    // characters, so a removed tall character no longer sets the height.
                    _nAscent = 0;
                    _nDescent = 0;
                    _nExternalLeading = 0;
                    // Positions restart at the row start X, or at Y in the types whose text runs
                    // along Y, and every remaining character is placed again from there.
                    int x = _ptTopLeft.X;
                    if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                    {
                        x = _ptTopLeft.Y;
                    }
                    for (int i = 0; i < _charItems.Count; i++)
                    {
                        item = _charItems[i];
                        item.X = x;
                        tf = GetFont(item.FontIndex);
                        fc.Font = tf;
                        abc = fc.GetCharAbcWidths(item.Data);
                        nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                        if (i == 0)
                        {
                            _abcWidth = abc;
                            // The first remaining character becomes the row's default font.
                            _nDefaultFontIndex = item.FontIndex;
                        }
                        else
                        {
                            _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                            _abcWidth.abcC = abc.abcC;
                        }
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                        if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            AddStyles(item.X, fc.GetCharHeight(), tf);
                        else
                            AddStyles(item.X, nCharWidth, tf);
                        // The advance follows the orientation: back by the width in the 900/900
                        // type, forward by the height in the two height-advancing types, forward
                        // by the width otherwise. Example: widths 10, 12 and 8 from X 50 give
                        // positions 50, 60 and 72.
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                        {
                            x -= nCharWidth;
                        }
                        else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            x += fc.GetCharHeight();
                        }
                        else
                        {
                            x += nCharWidth;
                        }
                    }
                }
                fc = null;
                // The height delta is measured against the height saved before the delete, so the
                // parent moves later rows only when the height really changed.
                int nRowHeightDelta = Height - nRowHeightSave;
                if (nRowHeightDelta != 0)
                {
                    RowHeightChanged(nRowHeightDelta);
                }
            }
        }

        public void DeleteRange(UpdateRange range)
        {
            lock (this)
            {
                // The row's own paragraph and row indexes decide which part of the range applies
                // to it.
                int nParaIndex = GetParagraphIndex();
                int nRowIndex = GetRowIndex();
                // A range that ends at -1 on this row touches none of its characters, so nothing
                // is deleted.
                UpdateRange rangeEdit = range.Sorted();
                if (rangeEdit.EndParagraphIndex == nParaIndex
                    && rangeEdit.EndRowIndex == nRowIndex
                    && rangeEdit.EndSubIndex == -1)
                {
                    return;
                }
                // GetCharsInRange clamps the range to this row; an inverted result means the range
                // only touches this row's edge.
                NumericRange nr = GetCharsInRange(range);
                if (nr.Minimum > nr.Maximum)
                {
                    return;
                }
                // DeleteChar re-lays the remaining characters and reports any height change to the
                // parent itself.
                DeleteChar(nr.Minimum, nr.Count);
            }
        }

        /// <summary>
        /// This draws rims, underline, shading and characters for the current orientation, then the
        /// selection mask on top.
        /// </summary>
        public void DrawRow(GDIDraw gd)
        {
            // The drawn height is kept at least one pixel inside the page's valid height so the
            // rim does not touch the page edge.
            int nInternalHeight = Math.Min(InternalHeight, (int)(PageValidSize.Height - 1));
            // With two rows, each loses a pixel when together they would fill the valid height.
            if (IsDoubleLineText() && nInternalHeight * 2 >= PageValidSize.Height - 1)
            {
                nInternalHeight--;
            }
            else if (!IsDoubleLineText())
            {
                // A single row that reaches the bottom of the valid area loses one pixel.
                if (PageOffset.Y + PageMargin.Height + PageValidSize.Height <= _ptTopLeft.Y + _nTopMargin + nInternalHeight)
                {
                    nInternalHeight--;
                }
            }
            // nUpPos is the near edge of the text band across the row: Y plus the top margin for
            // the X-running types, and X with the margin for the Y-running types.
            int nUpPos = 0;
            if (!VerticalText)
            {
                int nBaseLineY = BaseLine.Y;
                nUpPos = _ptTopLeft.Y + _nTopMargin;
                // In paragraph 1 the rim is moved down and shortened by a pixel, so it does not
                // overlap the rim of the paragraph above.
                if (GetParagraphIndex() == 1)
                {
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.Y + _nTopMargin + 1,
                        nInternalHeight - 1,
                        1);
                }
                else
                {
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.Y + _nTopMargin,
                        nInternalHeight,
                        1);
                }
                // The underline sits one descent below the baseline, with a thickness of a third
                // of the descent. Example: a descent of 7 gives a thickness of 2, and a descent
                // under 3 gives 0.
                _ssStyles.DrawUnderLine(
                    gd,
                    nBaseLineY + _nDescent,
                    _nDescent / 3);
                //draw shadings.
                if (_charItems.Count > 0)
                {
                    CharItem item = null;
                    // Each shading stops one pixel past the next character's start, so
                    // neighbouring shadings leave no gap. The last one runs to the row's end.
                    for (int i = 0; i < _charItems.Count - 1; i++)
                    {
                        item = _charItems[i];
                        gd.DrawShading(
                            GetFont(item.FontIndex),
                            item.X,
                            nUpPos,
                            _charItems[i + 1].X + 1,
                            nUpPos + nInternalHeight);
                    }
                    // The last shading runs to the row end given by Width, since there is no next
                    // character to stop at.
                    item = _charItems[_charItems.Count - 1];
                    gd.DrawShading(
                        GetFont(item.FontIndex),
                        item.X,
                        nUpPos,
                        _ptTopLeft.X + Width,
                        nUpPos + nInternalHeight);
                }
                //draw chars.
                foreach (CharItem item in _charItems)
                {
                    CharItem it = item as CharItem;
                    gd.CurrentFont = GetFont(it.FontIndex);
                    // Normal and subscript characters both go on the shared baseline; only
                    // superscript is raised in this type.
                    if (!gd.CurrentFont.Superscript && !gd.CurrentFont.Subscript)
                    {
                        gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                    }
                    else if (gd.CurrentFont.Superscript)
                    {
                        FontCharacter superFC = GetFontCharacter();
                        superFC.Font = gd.CurrentFont;
                        // Superscript is drawn at the row top plus the character height instead of
                        // on the shared baseline.
                        gd.TextOut(it.X, nUpPos + superFC.GetCharHeight(), it.Data.ToString());
                        superFC = null;
                    }
                    else if (gd.CurrentFont.Subscript)
                    {
                        FontCharacter subFC = GetFontCharacter();
                        subFC.Font = gd.CurrentFont;
                        gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                        subFC = null;
                    }
                }
            }
            else
            {
                TFont tf = null;
                if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    // The baseline here is an X value, and characters are drawn at it with their
                    // stored X used as the Y coordinate.
                    int nBaseLineX = BaseLine.X;
                    nUpPos = _ptTopLeft.X - _nTopMargin;
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.X - _nTopMargin,
                        nInternalHeight,
                        1);
                    // The underline sits half a descent left of the baseline here, instead of a
                    // full descent below it as in horizontal text.
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineX - _nDescent / 2,
                        _nDescent / 3);
                    //draw shadings.
                    if (_charItems.Count > 0)
                    {
                        CharItem item = null;
                        for (int i = 0; i < _charItems.Count - 1; i++)
                        {
                            item = _charItems[i];
                            tf = GetFont(item.FontIndex);
                            // In the 2700 and 900/900 types the row is rotated, so horizontal and
                            // vertical hatching are swapped to look right on the page. The swap
                            // changes the font object in the table.
                            if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                            {
                                tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                            }
                            else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                            {
                                tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                            }
                            // The corners are given with the axes swapped: across the row from
                            // nUpPos less the height and one pixel to nUpPos, and along it from
                            // this character's Y to one past the next character's.
                            gd.DrawShading(
                                tf,
                                nUpPos - nInternalHeight - 1,
                                item.X,
                                nUpPos,
                                _charItems[i + 1].X + 1);
                        }
                        item = _charItems[_charItems.Count - 1];
                        tf = GetFont(item.FontIndex);
                        if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                        {
                            tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                        }
                        else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                        {
                            tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                        }
                        gd.DrawShading(
                            tf,
                            nUpPos - nInternalHeight - 1,
                            item.X,
                            nUpPos,
                            _ptTopLeft.Y + Width + 1);
                    }
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        if (!gd.CurrentFont.Superscript && !gd.CurrentFont.Subscript)
                        {
                            // Superscript and subscript share the other branch in this type, both
                            // offset from nUpPos by the character height.
                            gd.TextOut(nBaseLineX, it.X, it.Data.ToString());
                        }
                        else
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(nUpPos - superFC.GetCharHeight(), it.X, it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    int nBaseLineY = BaseLine.Y;
                    int nBaseLineX = BaseLine.X;
                    nUpPos = _ptTopLeft.Y + _nTopMargin;
                    // Escapement0_Orientation0 draws rim and shading like horizontal text, but its
                    // underline is only half a descent below the baseline.
                    if (GetParagraphIndex() == 1)
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin + 1,
                            nInternalHeight - 1,
                            1);
                    }
                    else
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin,
                            nInternalHeight,
                            1);
                    }
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineY + _nDescent / 2,
                        _nDescent / 3);
                    //draw shadings.
                    if (_charItems.Count > 0)
                    {
                        CharItem item = null;
                        for (int i = 0; i < _charItems.Count - 1; i++)
                        {
                            item = _charItems[i];
                            gd.DrawShading(
                                GetFont(item.FontIndex),
                                item.X,
                                nUpPos,
                                _charItems[i + 1].X + 1,
                                nUpPos + nInternalHeight);
                        }
                        item = _charItems[_charItems.Count - 1];
                        gd.DrawShading(
                            GetFont(item.FontIndex),
                            item.X,
                            nUpPos,
                            _ptTopLeft.X + Width,
                            nUpPos + nInternalHeight);
                    }
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        // Subscript is not handled apart here, so it draws on the baseline with
                        // normal characters.
                        if (!gd.CurrentFont.Superscript)
                        {
                            gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                        }
                        else if (gd.CurrentFont.Superscript)
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(it.X, nUpPos + superFC.GetCharHeight(), it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    int nBaseLineY = BaseLine.Y;
                    int nBaseLineX = BaseLine.X;
                    nUpPos = _ptTopLeft.Y + _nTopMargin;
                    if (GetParagraphIndex() == 1)
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin + 1,
                            nInternalHeight - 1,
                            1);
                    }
                    else
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin,
                            nInternalHeight,
                            1);
                    }
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineY + _nDescent / 2,
                        _nDescent / 3);
                    //draw shadings.
                    if (_charItems.Count > 0)
                    {
                        CharItem item = null;
                        for (int i = 0; i < _charItems.Count - 1; i++)
                        {
                            item = _charItems[i];
                            gd.DrawShading(
                                GetFont(item.FontIndex),
                                item.X,
                                nUpPos,
                                _charItems[i + 1].X + 1,
                                nUpPos + nInternalHeight);
                        }
                        item = _charItems[_charItems.Count - 1];
                        gd.DrawShading(
                            GetFont(item.FontIndex),
                            item.X,
                            nUpPos,
                            _ptTopLeft.X + Width,
                            nUpPos + nInternalHeight);
                    }
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        // In this type, Chinese characters are drawn upright at their position.
                        // Other characters are shifted by the character height less the internal
                        // leading, and lifted by a quarter of their width, to line up with them.
                        if (it.IsChineseCharacters)
                        {
                            gd.IsChineseChar = true;
                            gd.CurrentFont = GetFont(it.FontIndex);
                            gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                            // IsChineseChar_B keeps the kind of the character just drawn for
                            // GDIDraw.
                            gd.IsChineseChar_B = gd.IsChineseChar;
                        }
                        else
                        {
                            gd.IsChineseChar = false;
                            tf = GetFont(it.FontIndex);
                            FontCharacter fc = GetFontCharacter();
                            fc.SetFont(tf);
                            gd.CurrentFont = tf;
                            // Example: character height 20, internal leading 4 and width 12, with
                            // X 100 and baseline 60, draw at (116, 57).
                            gd.TextOut(it.X + fc.GetCharHeight() - fc.TEXTMETRIC.tmInternalLeading, nBaseLineY - fc.GetCharWidth(it.Data) / 4, it.Data.ToString());
                            gd.IsChineseChar_B = gd.IsChineseChar;
                        }
                    }
                }
                else
                {
                    int nBaseLineX = BaseLine.X;
                    // This type grows to the right of the top-left X, so nUpPos is X plus the top
                    // margin.
                    nUpPos = _ptTopLeft.X + _nTopMargin;
                    _ssStyles.DrawRim(
                      gd,
                      _ptTopLeft.X + _nTopMargin,
                      nInternalHeight,
                      1);
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineX + _nDescent / 2,
                        _nDescent / 3);
                    //draw shadings.
                    if (_charItems.Count > 0)
                    {
                        CharItem item = null;
                        for (int i = 0; i < _charItems.Count - 1; i++)
                        {
                            item = _charItems[i];
                            tf = GetFont(item.FontIndex);
                            if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                            {
                                tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                            }
                            else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                            {
                                tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                            }
                            // The fill spans from nUpPos across to one past the internal height,
                            // and along the row from this character's Y to one before the next,
                            // which has a smaller Y.
                            gd.DrawShading(
                                tf,
                                nUpPos,
                                item.X,
                                nUpPos + nInternalHeight + 1,
                                _charItems[i + 1].X - 1);
                        }
                        item = _charItems[_charItems.Count - 1];
                        tf = GetFont(item.FontIndex);
                        if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                        {
                            tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                        }
                        else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                        {
                            tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                        }
                        // The last fill ends one pixel beyond the row end, at the top Y less
                        // Width.
                        gd.DrawShading(
                            tf,
                            nUpPos,
                            item.X,
                            nUpPos + nInternalHeight + 1,
                            _ptTopLeft.Y - Width - 1);
                    }
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        if (!gd.CurrentFont.Superscript)
                        {
                            gd.TextOut(nBaseLineX, it.X, it.Data.ToString());
                        }
                        else
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(nUpPos + superFC.GetCharHeight(), it.X, it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
            }
            // The selection mask is drawn last so it lies over the text, rims and shading.
            DrawSelection(gd);
        }

        /// <summary>
        /// This maps a GDI hatch style to a black GDI+ hatch brush over a transparent background.
        /// Unknown styles fall back to vertical.
        /// </summary>
        private HatchBrush CreateBrush(WndAPI.HatchStyles hs)
        {
            switch (hs)
            {
                case WndAPI.HatchStyles.HS_FDIAGONAL:
                    return new HatchBrush(HatchStyle.ForwardDiagonal, Color.Black, Color.Transparent);
                case WndAPI.HatchStyles.HS_BDIAGONAL:
                    return new HatchBrush(HatchStyle.BackwardDiagonal, Color.Black, Color.Transparent);
                case WndAPI.HatchStyles.HS_CROSS:
                    return new HatchBrush(HatchStyle.Cross, Color.Black, Color.Transparent);
                case WndAPI.HatchStyles.HS_DIAGCROSS:
                    return new HatchBrush(HatchStyle.DiagonalCross, Color.Black, Color.Transparent);
                case WndAPI.HatchStyles.HS_HORIZONTAL:
                    return new HatchBrush(HatchStyle.Horizontal, Color.Black, Color.Transparent);
                default:
                    return new HatchBrush(HatchStyle.Vertical, Color.Black, Color.Transparent);
            }
        }

        /// <summary>
        /// This draws like DrawRow for printing, but without shading or the selection mask.
        /// </summary>
        public void OnPreparePrinting(GDIDraw gd)
        {
            // The same height clamps as DrawRow apply here, so rims and underlines land where they
            // do on screen.
            int nInternalHeight = Math.Min(InternalHeight, (int)(PageValidSize.Height - 1));
            if (IsDoubleLineText() && nInternalHeight * 2 >= PageValidSize.Height - 1)
            {
                nInternalHeight--;
            }
            else if (!IsDoubleLineText())
            {
                if (PageOffset.Y + PageMargin.Height + PageValidSize.Height <= _ptTopLeft.Y + _nTopMargin + nInternalHeight)
                {
                    nInternalHeight--;
                }
            }
            int nUpPos = 0;
            if (!VerticalText)
            {
                int nBaseLineY = BaseLine.Y;
                nUpPos = _ptTopLeft.Y + _nTopMargin;
                if (GetParagraphIndex() == 1)
                {
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.Y + _nTopMargin + 1,
                        nInternalHeight - 1,
                        1);
                }
                else
                {
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.Y + _nTopMargin,
                        nInternalHeight,
                        1);
                }
                _ssStyles.DrawUnderLine(
                    gd,
                    nBaseLineY + _nDescent,
                    _nDescent / 3);
                //draw chars.
                foreach (CharItem item in _charItems)
                {
                    CharItem it = item as CharItem;
                    gd.CurrentFont = GetFont(it.FontIndex);
                    // Subscript is drawn on the baseline here, and only superscript is raised.
                    if (!gd.CurrentFont.Superscript)
                    {
                        gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                    }
                    else
                    {
                        FontCharacter superFC = GetFontCharacter();
                        superFC.Font = gd.CurrentFont;
                        gd.TextOut(it.X, nUpPos + superFC.GetCharHeight(), it.Data.ToString());
                        superFC = null;
                    }
                }
            }
            else
            {
                if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                {
                    int nBaseLineX = BaseLine.X;
                    nUpPos = _ptTopLeft.X - _nTopMargin;
                    _ssStyles.DrawRim(
                        gd,
                        _ptTopLeft.X - _nTopMargin,
                        nInternalHeight,
                        1);
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineX - _nDescent / 2,
                        _nDescent / 3);
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        if (!gd.CurrentFont.Superscript)
                        {
                            gd.TextOut(nBaseLineX, it.X, it.Data.ToString());
                        }
                        else
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(nUpPos - superFC.GetCharHeight(), it.X, it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                {
                    int nBaseLineY = BaseLine.Y;
                    nUpPos = _ptTopLeft.Y + _nTopMargin;
                    if (GetParagraphIndex() == 1)
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin + 1,
                            nInternalHeight - 1,
                            1);
                    }
                    else
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin,
                            nInternalHeight,
                            1);
                    }
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineY + _nDescent / 2,
                        _nDescent / 3);
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        if (!gd.CurrentFont.Superscript)
                        {
                            gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                        }
                        else
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(it.X, nUpPos + superFC.GetCharHeight(), it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
                else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                {
                    int nBaseLineY = BaseLine.Y;
                    nUpPos = _ptTopLeft.Y + _nTopMargin;
                    if (GetParagraphIndex() == 1)
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin + 1,
                            nInternalHeight - 1,
                            1);
                    }
                    else
                    {
                        _ssStyles.DrawRim(
                            gd,
                            _ptTopLeft.Y + _nTopMargin,
                            nInternalHeight,
                            1);
                    }
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineY + _nDescent / 2,
                        _nDescent / 3);
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        if (it.IsChineseCharacters)
                        {
                            gd.IsChineseChar = true;
                            gd.CurrentFont = GetFont(it.FontIndex);
                            gd.TextOut(it.X, nBaseLineY, it.Data.ToString());
                            gd.IsChineseChar_B = gd.IsChineseChar;
                        }
                        else
                        {
                            gd.IsChineseChar = false;
                            TFont tf = GetFont(it.FontIndex);
                            FontCharacter fc = GetFontCharacter();
                            fc.SetFont(tf);
                            TextAPI.ABC abc = fc.GetCharAbcWidths(it.Data);
                            int nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                            gd.CurrentFont = tf;
                            // Non-Chinese characters get the same shift as in DrawRow, so printed
                            // and screen positions agree.
                            gd.TextOut(it.X + fc.GetCharHeight() - fc.TEXTMETRIC.tmInternalLeading, nBaseLineY - fc.GetCharWidth(it.Data) / 4, it.Data.ToString());
                            gd.IsChineseChar_B = gd.IsChineseChar;
                        }
                    } 
                }
                else
                {
                    int nBaseLineX = BaseLine.X; 
                    nUpPos = _ptTopLeft.X + _nTopMargin;
                    _ssStyles.DrawRim(
                      gd,
                      _ptTopLeft.X + _nTopMargin,
                      nInternalHeight,
                      1);
                    _ssStyles.DrawUnderLine(
                        gd,
                        nBaseLineX + _nDescent / 2,
                        _nDescent / 3);
                    //draw chars.
                    foreach (CharItem item in _charItems)
                    {
                        CharItem it = item as CharItem;
                        gd.CurrentFont = GetFont(it.FontIndex);
                        if (!gd.CurrentFont.Superscript)
                        {
                            gd.TextOut(nBaseLineX, it.X, it.Data.ToString());
                        }
                        else
                        {
                            FontCharacter superFC = GetFontCharacter();
                            superFC.Font = gd.CurrentFont;
                            gd.TextOut(nUpPos + superFC.GetCharHeight(), it.X, it.Data.ToString());
                            superFC = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This fills shading with GDI+ brushes. The height is the full internal height, without
        /// the clamping DrawRow applies.
        /// </summary>
        public void DrawShading(Graphics g)
        {
            lock (this)
            {
                int nInternalHeight = InternalHeight;
                int nUpPos = 0;
                TFont tf = null;
                if (!VerticalText)
                {
                    int nBaseLineY = BaseLine.Y;
                    nUpPos = _ptTopLeft.Y + _nTopMargin;
                    if (_charItems.Count > 0)
                    {
                        CharItem item = null;
                        for (int i = 0; i < _charItems.Count - 1; i++)
                        {
                            item = _charItems[i];
                            tf = GetFont(item.FontIndex);
                            if (tf.Shading)
                            {
                                // Each fill runs from this character to one past the next, so
                                // neighbouring fills overlap by a pixel. Example: X 40 and a next
                                // X of 52 give a fill 13 pixels wide.
                                g.FillRectangle(CreateBrush(tf.ShadingStyle),
                                    item.X,
                                    nUpPos,
                                    _charItems[i + 1].X - item.X + 1,
                                    nInternalHeight);
                            }
                        }
                        item = _charItems[_charItems.Count - 1];
                        tf = GetFont(item.FontIndex);
                        if (tf.Shading)
                        {
                            // The last fill ends one past the row end, at the top-left X plus
                            // Width.
                            g.FillRectangle(CreateBrush(tf.ShadingStyle),
                                item.X,
                                nUpPos,
                                _ptTopLeft.X + Width - item.X + 1,
                                nInternalHeight);
                        }
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        int nBaseLineX = BaseLine.X;
                        nUpPos = _ptTopLeft.X + _nTopMargin;
                        if (_charItems.Count > 0)
                        {
                            CharItem item = null;
                            for (int i = 0; i < _charItems.Count - 1; i++)
                            {
                                item = _charItems[i];
                                tf = GetFont(item.FontIndex);
                                if (tf.Shading)
                                {
                                    if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                                    {
                                        tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                                    }
                                    else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                                    {
                                        tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                                    }
                                    // The rectangle starts left of nUpPos by the internal height
                                    // plus one, and its height spans this character's run along Y
                                    // plus one pixel.
                                    g.FillRectangle(CreateBrush(tf.ShadingStyle), nUpPos - nInternalHeight - 1, item.X,
                                        nInternalHeight, _charItems[i + 1].X - item.X + 1);
                                }
                            }
                            item = _charItems[_charItems.Count - 1];
                            tf = GetFont(item.FontIndex);
                            if (tf.Shading)
                            {
                                if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                                {
                                    tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                                }
                                else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                                {
                                    tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                                }
                                g.FillRectangle(CreateBrush(tf.ShadingStyle),
                                    nUpPos - nInternalHeight - 1, item.X,
                                    nInternalHeight, _ptTopLeft.Y + Width - item.X + 1);
                            }
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        // These two types fill like horizontal text, with each character's X along
                        // the row and the band below the row's Y.
                        int nBaseLineY = BaseLine.Y;
                        nUpPos = _ptTopLeft.Y + _nTopMargin;
                        if (_charItems.Count > 0)
                        {
                            CharItem item = null;
                            for (int i = 0; i < _charItems.Count - 1; i++)
                            {
                                item = _charItems[i];
                                tf = GetFont(item.FontIndex);
                                if (tf.Shading)
                                {
                                    g.FillRectangle(CreateBrush(tf.ShadingStyle),
                                        item.X,
                                        nUpPos,
                                        _charItems[i + 1].X - item.X + 1,
                                        nInternalHeight);
                                }
                            }
                            item = _charItems[_charItems.Count - 1];
                            tf = GetFont(item.FontIndex);
                            if (tf.Shading)
                            {
                                g.FillRectangle(CreateBrush(tf.ShadingStyle),
                                    item.X,
                                    nUpPos,
                                    _ptTopLeft.X + Width - item.X + 1,
                                    nInternalHeight);
                            }
                        }
                    }
                    else
                    {
                        int nBaseLineX = BaseLine.X;
                        nUpPos = _ptTopLeft.X + _nTopMargin;
                        if (_charItems.Count > 0)
                        {
                            CharItem item = null;
                            for (int i = 0; i < _charItems.Count - 1; i++)
                            {
                                item = _charItems[i];
                                tf = GetFont(item.FontIndex);
                                if (tf.Shading)
                                {
                                    if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                                    {
                                        tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                                    }
                                    else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                                    {
                                        tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                                    }
                                    // In the 900/900 type the next character has the smaller
                                    // coordinate, so the fill starts there and is as long as the
                                    // gap up to this one.
                                    g.FillRectangle(CreateBrush(tf.ShadingStyle), nUpPos,
                                        _charItems[i + 1].X, nInternalHeight + 1, item.X - _charItems[i + 1].X);
                                }
                            }
                            item = _charItems[_charItems.Count - 1];
                            tf = GetFont(item.FontIndex);
                            if (tf.Shading)
                            {
                                if (tf.ShadingStyle == WndAPI.HatchStyles.HS_HORIZONTAL)
                                {
                                    tf.ShadingStyle = WndAPI.HatchStyles.HS_VERTICAL;
                                }
                                else if (tf.ShadingStyle == WndAPI.HatchStyles.HS_VERTICAL)
                                {
                                    tf.ShadingStyle = WndAPI.HatchStyles.HS_HORIZONTAL;
                                }
                                // The last fill starts at the row end, the top Y less Width, and
                                // its height reaches from there to this character's position.
                                g.FillRectangle(CreateBrush(tf.ShadingStyle), nUpPos,
                                    _ptTopLeft.Y - Width, nInternalHeight + 1, item.X - _ptTopLeft.Y + Width);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This works out which characters of this row are in the shared selection and draws a mask
        /// over them. A begin of -1 means the selection starts before the first character.
        /// </summary>
        private void DrawSelection(GDIDraw gd)
        {
            lock (this)
            {
                // An empty selection or an empty row draws nothing, before the row's own indexes
                // are looked up.
                if (gd.SelectedRange.IsEmpty())
                {
                    return;
                }
                if (Length == 0)
                {
                    return;
                }
                int nParaIndex = GetParagraphIndex();
                int nRowIndex = GetRowIndex();
                if (!gd.SelectedRange.ContainsRow(nParaIndex, nRowIndex))
                {
                    return;
                }
                // nColIndexBegin is the caret index before the first selected character, so -1
                // selects from the row start; nColIndexEnd is the last selected character.
                int nColIndexBegin = -1;
                int nColIndexEnd = 0;
                UpdateRange range = gd.SelectedRange.Sorted();
                // Start and end indexes apply only on the rows where the selection begins or ends.
                // The rows between them are fully selected.
                if (nParaIndex == range.StartParagraphIndex && nParaIndex == range.EndParagraphIndex)
                {
                    // Example: a selection inside one row from index 2 to 5 gives begin 2 and end
                    // 5, so characters 3 to 5 are masked.
                    if (nRowIndex == range.StartRowIndex && nRowIndex == range.EndRowIndex)
                    {
                        nColIndexBegin = range.StartSubIndex;
                        nColIndexEnd = range.EndSubIndex;
                    }
                    else if (nRowIndex == range.StartRowIndex && nRowIndex < range.EndRowIndex)
                    {
                        nColIndexBegin = range.StartSubIndex;
                        nColIndexEnd = Length - 1;
                    }
                    else if (nRowIndex > range.StartRowIndex && nRowIndex == range.EndRowIndex)
                    {
                        nColIndexBegin = -1;
                        nColIndexEnd = range.EndSubIndex;
                    }
                    else
                    {
                        nColIndexBegin = -1;
                        nColIndexEnd = Length - 1;
                    }
                }
                else if (nParaIndex == range.StartParagraphIndex && nParaIndex < range.EndParagraphIndex)
                {
                    if (nRowIndex == range.StartRowIndex)
                    {
                        nColIndexBegin = range.StartSubIndex;
                        nColIndexEnd = Length - 1;
                    }
                    else
                    {
                        nColIndexBegin = -1;
                        nColIndexEnd = Length - 1;
                    }
                }
                else if (nParaIndex > range.StartParagraphIndex && nParaIndex == range.EndParagraphIndex)
                {
                    if (nRowIndex == range.EndRowIndex)
                    {
                        nColIndexBegin = -1;
                        nColIndexEnd = range.EndSubIndex;
                    }
                    else
                    {
                        nColIndexBegin = -1;
                        nColIndexEnd = Length - 1;
                    }
                }
                else
                {
                    nColIndexBegin = -1;
                    nColIndexEnd = Length - 1;
                }
                // Begin and end both at -1 means the selection ends before this row's first
                // character, so nothing here is selected.
                if (nColIndexEnd == -1 && nColIndexBegin == -1)
                {
                    return;
                }
                // A begin at the last index selects nothing in this row.
                if (!(nColIndexBegin < Length - 1))
                {
                    return;
                }
                // The end is clamped so an end index past this row's characters stops at the last
                // one.
                nColIndexEnd = Math.Min(nColIndexEnd, Length - 1);
                Rectangle rectSelRange = new Rectangle();
                if (!VerticalText)
                {
                    // The mask starts at the first selected character, which follows the begin
                    // index, and ends after the last one's width.
                    rectSelRange.X = _charItems[nColIndexBegin + 1].X;
                    rectSelRange.Y = _ptTopLeft.Y;
                    rectSelRange.Height = Height;
                    // Example: the first selected character at X 40 and the last at 70 with a
                    // width of 9 give a mask 39 wide.
                    rectSelRange.Width = _charItems[nColIndexEnd].X - rectSelRange.X + GetCharWidth(nColIndexEnd);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        rectSelRange.X = _ptTopLeft.X;
                        rectSelRange.Y = _charItems[nColIndexBegin + 1].X;
                        // A negative width makes the mask reach left of X, where the 2700 rows
                        // lie.
                        rectSelRange.Width = -Height;
                        rectSelRange.Height = _charItems[nColIndexEnd].X - rectSelRange.Y + GetCharWidth(nColIndexEnd);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        rectSelRange.X = _charItems[nColIndexBegin + 1].X;
                        rectSelRange.Y = _ptTopLeft.Y;
                        rectSelRange.Height = Height;
                        rectSelRange.Width = _charItems[nColIndexEnd].X - rectSelRange.X + GetCharWidth(nColIndexEnd);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        rectSelRange.X = _charItems[nColIndexBegin + 1].X;
                        rectSelRange.Y = _ptTopLeft.Y;
                        rectSelRange.Height = Height;
                        rectSelRange.Width = _charItems[nColIndexEnd].X - rectSelRange.X + GetCharWidth(nColIndexEnd);
                    }
                    else
                    {
                        rectSelRange.X = _ptTopLeft.X;
                        rectSelRange.Y = _charItems[nColIndexBegin + 1].X;
                        rectSelRange.Width = Height;
                        // Later characters have smaller Y in this type, so the height comes out
                        // negative and the mask reaches upward from the first selected character.
                        rectSelRange.Height = _charItems[nColIndexEnd].X - rectSelRange.Y - GetCharWidth(nColIndexEnd);
                    }
                }
                // Right and Bottom are X plus Width and Y plus Height, so a negative size gives a
                // right or bottom before the left or top.
                gd.DrawSelectedMask(rectSelRange.Left, rectSelRange.Top, rectSelRange.Right, rectSelRange.Bottom);
            }
        }

        /// <summary>
        /// All measuring in this class goes through the parent's FontCharacter, and each caller
        /// sets its font before reading metrics from it.
        /// </summary>
        private FontCharacter GetFontCharacter()
        {
            return _piParent.GetFontCharacter();
        }

        public int GetFontCnt()
        {
            return _piParent.GetFontCnt();
        }
        /// <summary>
        /// 获取某个字体
        /// </summary>      
        private TFont GetFont(int nIndex)
        {
            return _piParent.GetFont(nIndex);
        }
        /// <summary>
        /// 根据字体获取字体表的下标
        /// </summary>
        private int GetFontIndex(TFont tf)
        {
            return _piParent.GetFontIndex(tf);
        }

        /// <summary>
        /// Out-of-range indexes fall back. -1 gives the default font, and past the end gives the
        /// last character's font.
        /// </summary>
        public int GetFontIndex(CharIndex index)
        {
            lock (this)
            {
                if (index.SubIndex < 0)
                {
                    return _nDefaultFontIndex;
                }
                if (index.SubIndex < _charItems.Count)
                {
                    return _charItems[index.SubIndex].FontIndex;
                }
                if (_charItems.Count != 0)
                {
                    return _charItems[_charItems.Count - 1].FontIndex;
                }
                return _nDefaultFontIndex;
            }
        }
        
        /// <summary>
        /// Collects one font index per character in the range, with repeats, in row order. An empty
        /// row, or a range that misses this row, gives an empty list.
        /// </summary>
        public List<int> GetFontIndexs(UpdateRange range)
        {
            List<int> lsIndexs = new List<int>();
            lock (this)
            {
                if (_charItems.Count != 0)
                {
                    NumericRange nr = GetCharsInRange(range);
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        lsIndexs.Add(_charItems[i].FontIndex);
                    }
                }
                return lsIndexs;
            }
        }

        /// <summary>
        /// Only neighbouring duplicates are dropped. A font that comes back after a different one
        /// shows up again.
        /// </summary>
        public List<int> GetFontIndexsDistinct(UpdateRange range)
        {
            List<int> lsIndexs = new List<int>();
            lock (this)
            {
                if (_charItems.Count != 0)
                {
                    NumericRange nr = GetCharsInRange(range);
                    // Example: fonts 3, 3, 5 and 3 in the range give 3, 5, 3.
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        if (lsIndexs.Count == 0)
                        {
                            lsIndexs.Add(_charItems[i].FontIndex);
                        }
                        else if (lsIndexs[lsIndexs.Count - 1] != _charItems[i].FontIndex)
                        {
                            lsIndexs.Add(_charItems[i].FontIndex);
                        }
                    }
                }
                return lsIndexs;
            }
        }

        /// <summary>
        /// Passes the area to redraw to the parent. In the 900/900 type the rectangle has a
        /// negative height.
        /// </summary>
        private void SetClipRect(Rectangle rt)
        {
            _piParent.SetClipRect(rt);
        }

        /// <summary>
        /// Get the width of the CharItem at nIndex.
        /// </summary>
        /// <param name="nIndex">The CharItem's index.</param>
        public int GetCharWidth(int nIndex)
        {
            // A width is the distance to the next character's position, so it includes any gap
            // from kerning or italic adjustment. The last character takes the rest of Width.
            // Out-of-range indexes give 0.
            lock (this)
            {
                if (nIndex < 0 || nIndex >= _charItems.Count)
                {
                    return 0;
                }
                CharItem item = _charItems[nIndex] as CharItem;
                int nWidth = 0;
                if (nIndex == _charItems.Count - 1)
                {
                    if (!VerticalText)
                    {
                        // Example: row X 20, Width 100 and a last character at 105 give 15.
                        nWidth = Width - (item.X - _ptTopLeft.X);
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            nWidth = Width - (item.X - _ptTopLeft.Y);
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            nWidth = Width - (item.X - _ptTopLeft.X);
                        }
                        else
                        {
                            // In the 900/900 type the last character's width is Width less the
                            // distance it has moved up from the top Y.
                            nWidth = Width - (_ptTopLeft.Y - item.X);
                        }
                    }
                }
                else
                {
                    nWidth = _charItems[nIndex + 1].X - item.X;
                }
                // The absolute value is returned because in the 900/900 type positions decrease
                // along the row.
                return System.Math.Abs(nWidth);
            }
        }
        /// <summary>
        /// Get the width of the CharItem item.
        /// </summary>
        /// <param name="item">The CharItem.</param>
        public int GetCharWidth(CharItem item)
        {
            // An item that is not in this row gives -1 from IndexOf, and so a width of 0.
            return GetCharWidth(_charItems.IndexOf(item));
        }

        private int GetRowIndex()
        {
            // Row and paragraph indexes are asked from the parent on each call, so they follow
            // rows being added or removed.
            return _piParent.GetRowIndex(this);
        }
        private int GetParagraphIndex()
        {
            return _piParent.GetParagraphIndex();
        }

        /// <summary>
        /// While NotSetCaret is set, every caret move from this class is ignored, so batch edits do
        /// not move the visible caret.
        /// </summary>
        private void SetCaret(Point pt, Size size)
        {
            if(!NotSetCaret)
                _piParent.SetCaret(pt, size);
        }
        /// <summary>
        /// Written only by SetFontItalic, on any row. Nothing in this class reads it.
        /// </summary>
        public static bool IsItalic = false;
        /// <summary>
        /// Places the caret after the character at the index, before the first character for -1, or
        /// at the row start for an empty row, using the same formulas as AppendChar and InsertChar.
        /// </summary>
        public void SetCaret(CharIndex index)
        {
            if (!NotSetCaret)
            {
                // An empty row still shows a caret that fills the internal height at the row
                // start.
                if (_charItems.Count == 0)
                {
                    if (!VerticalText)
                    {
                        SetCaret(new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size(2, InternalHeight));
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            // The empty 2700 caret starts the full internal height left of X, less
                            // the top margin.
                            SetCaret(new Point(_ptTopLeft.X - _nTopMargin - _nExternalLeading * 2 - _nAscent - _nDescent, _ptTopLeft.Y), new Size(InternalHeight, 2));
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                        {
                            SetCaret(new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size(2, InternalHeight));
                        }
                        else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            SetCaret(new Point(_ptTopLeft.X, _ptTopLeft.Y + _nTopMargin), new Size(2, InternalHeight));
                        }
                        else
                        {
                            SetCaret(new Point(_ptTopLeft.X + _nTopMargin, _ptTopLeft.Y), new Size(InternalHeight, 2));
                        }
                    }
                }
                else
                {
                    FontCharacter fc = GetFontCharacter();
                    CharItem cItem = null;
                    // An index of -1 places the caret before the first character. An index past
                    // the end puts it after the last one.
                    if (index.SubIndex <= -1)
                    {
                        cItem = _charItems[0];
                    }
                    else if (index.SubIndex < _charItems.Count)
                    {
                        cItem = _charItems[index.SubIndex];
                    }
                    else
                    {
                        cItem = _charItems[_charItems.Count - 1];
                    }
                    // The caret size comes from this character's own font, not from the tallest
                    // font in the row.
                    fc.Font = GetFont(cItem.FontIndex);
                    TextAPI.ABC abc = fc.GetCharAbcWidths(cItem.Data);
                    int nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    TFont tf = GetFont(cItem.FontIndex);
                    if (!VerticalText)
                    {
                        // Only exactly -1 gets the before-first placement; other negative indexes
                        // use the first character but place the caret after it.
                        if (index.SubIndex == -1)
                        {
                            SetCaret(new Point(cItem.X, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                        }
                        else
                        {
                            if (!tf.Superscript)
                            {
                                SetCaret(new Point(cItem.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                            }
                            else
                            {
                                SetCaret(new Point(cItem.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                            }
                        }
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            if (index.SubIndex == -1)
                            {
                                SetCaret(new Point(BaseLine.X - fc.GetFontInternalDescent(), cItem.X), new Size(fc.GetFontInternalHeight(), 2));
                            }
                            else
                            {
                                if (!tf.Superscript)
                                {
                                    SetCaret(new Point(BaseLine.X - fc.GetFontInternalDescent(), cItem.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                                }
                                else
                                {
                                    // A font with both superscript and subscript set moves no
                                    // caret here.
                                    if (!tf.Subscript)
                                        SetCaret(new Point(_ptTopLeft.X - _nTopMargin - _nExternalLeading - fc.GetCharHeight(), cItem.X + nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                                }
                            }
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                        {
                            if (index.SubIndex == -1)
                            {
                                SetCaret(new Point(cItem.X, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                            }
                            else
                            {
                                if (!tf.Superscript)
                                {
                                    SetCaret(new Point(cItem.X + nCharWidth, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                                }
                                else
                                {
                                    SetCaret(new Point(cItem.X + nCharWidth, _ptTopLeft.Y + _nExternalLeading + _nTopMargin + fc.GetCharHeight() - fc.GetFontInternalHeight()), new Size(2, fc.GetFontInternalHeight()));
                                }
                            }
                        }
                        else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            if (index.SubIndex == -1)
                            {
                                SetCaret(new Point(cItem.X, BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                            }
                            else
                            {
                                // This type always places the caret after the character by its
                                // height, whatever the superscript flag.
                                SetCaret(new Point(cItem.X + fc.GetCharHeight(), BaseLine.Y - fc.GetFontInternalAscent()), new Size(2, fc.GetFontInternalHeight()));
                            }
                        }
                        else
                        {
                            if (index.SubIndex == -1)
                            {
                                SetCaret(new Point(BaseLine.X - fc.GetFontInternalAscent(), cItem.X), new Size(fc.GetFontInternalHeight(), 2));
                            }
                            else
                            {
                                if (!tf.Superscript)
                                {
                                    // The caret goes above the character by its width, since this
                                    // type grows toward smaller Y.
                                    SetCaret(new Point(BaseLine.X - fc.GetFontInternalAscent(), cItem.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                                }
                                else
                                {
                                    SetCaret(new Point(_ptTopLeft.X + _nTopMargin + _nExternalLeading + fc.GetCharHeight() - fc.GetFontInternalHeight(), cItem.X - nCharWidth), new Size(fc.GetFontInternalHeight(), 2));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On an empty row Count-1 is -1, so only -1 counts as the end.
        /// </summary>
        public bool IsEndOfRow(CharIndex ci)
        {
            if (ci.SubIndex == _charItems.Count - 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This returns the index of the character the caret goes after: -1 before the first,
        /// Count-1 after the last. A click in the first half of a character counts as before it.
        /// </summary>
        public int PointToSubIndex(Point pt)
        {
            lock (this)
            {
                int nSubIndex = -1;
                if (!VerticalText)
                {
                    if (pt.X <= _ptTopLeft.X)
                    {
                        nSubIndex = -1;
                    }
                    else if (pt.X >= _ptTopLeft.X + Width)
                    {
                        nSubIndex = _charItems.Count - 1;
                    }
                    else
                    {
                        // Widths come from GetCharWidth, the gaps between positions, so the walk
                        // covers the row without holes. Example: widths 10 and 12 from X 0 and a
                        // click at 14 hit the second character's left half, giving 0.
                        int nLeft = _ptTopLeft.X;
                        int nWidth = 0;
                        int i = 0;
                        for (i = 0; i < _charItems.Count; i++)
                        {
                            nWidth = GetCharWidth(i);
                            if (pt.X >= nLeft && pt.X < nLeft + nWidth)
                            {
                                if (pt.X <= nLeft + nWidth / 2)
                                {
                                    // A hit on the left half moves back one, so the caret goes to
                                    // the nearer edge.
                                    i--;
                                }
                                nSubIndex = i;
                                break;
                            }
                            nLeft += nWidth;
                        }
                        // When no character was hit, the loop left i at Count, so the point is
                        // taken as the end of the row.
                        if (nSubIndex != i)
                        {
                            nSubIndex = _charItems.Count - 1;
                        }
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        if (pt.Y <= _ptTopLeft.Y)
                        {
                            nSubIndex = -1;
                        }
                        else if (pt.Y >= _ptTopLeft.Y + Width)
                        {
                            nSubIndex = _charItems.Count - 1;
                        }
                        else
                        {
                            int nTop = _ptTopLeft.Y;
                            int nHeight = 0;
                            int i = 0;
                            for (i = 0; i < _charItems.Count; i++)
                            {
                                nHeight = GetCharWidth(i);
                                if (pt.Y >= nTop && pt.Y < nTop + nHeight)
                                {
                                    if (pt.Y <= nTop + nHeight / 2)
                                    {
                                        i--;
                                    }
                                    nSubIndex = i;
                                    break;
                                }
                                nTop += nHeight;
                            }
                            if (nSubIndex != i)
                            {
                                nSubIndex = _charItems.Count - 1;
                            }
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        if (pt.X <= _ptTopLeft.X)
                        {
                            nSubIndex = -1;
                        }
                        else if (pt.X >= _ptTopLeft.X + Width)
                        {
                            nSubIndex = _charItems.Count - 1;
                        }
                        else
                        {
                            int nLeft = _ptTopLeft.X;
                            int nWidth = 0;
                            int i = 0;
                            for (i = 0; i < _charItems.Count; i++)
                            {
                                nWidth = GetCharWidth(i);
                                if (pt.X >= nLeft && pt.X < nLeft + nWidth)
                                {
                                    if (pt.X <= nLeft + nWidth / 2)
                                    {
                                        i--;
                                    }
                                    nSubIndex = i;
                                    break;
                                }
                                nLeft += nWidth;
                            }
                            if (nSubIndex != i)
                            {
                                nSubIndex = _charItems.Count - 1;
                            }
                        }
                    }
                    else
                    {
                        // In the 900/900 type positions decrease, so the tests and the half-width
                        // rule are mirrored.
                        if (pt.Y >= _ptTopLeft.Y)
                        {
                            nSubIndex = -1;
                        }
                        else if (pt.Y <= _ptTopLeft.Y - Width)
                        {
                            nSubIndex = _charItems.Count - 1;
                        }
                        else
                        {
                            int nTop = _ptTopLeft.Y;
                            int nHeight = 0;
                            int i = 0;
                            for (i = 0; i < _charItems.Count; i++)
                            {
                                nHeight = GetCharWidth(i);
                                if (pt.Y <= nTop && pt.Y > nTop - nHeight)
                                {
                                    // Example: top Y 200, a first character 10 tall and a click at
                                    // 197 lie within 5 of the start, so the result is -1.
                                    if (pt.Y >= nTop - nHeight / 2)
                                    {
                                        i--;
                                    }
                                    nSubIndex = i;
                                    break;
                                }
                                nTop -= nHeight;
                            }
                            if (nSubIndex != i)
                            {
                                nSubIndex = _charItems.Count - 1;
                            }
                        }
                    }
                }
                return nSubIndex;
            }
        }

        /// <summary>
        /// Copies of items[srcIndex..srcIndex+nCnt-1] are inserted after desIndex. The source array
        /// is never changed, and a count of zero or less does nothing.
        /// </summary>
        public void Paste(int desIndex, CharItem[] items, int srcIndex, int nCnt)
        {
            lock (this)
            {
                if (!(nCnt > 0))
                {
                    return;
                }
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0, nSumWidth = 0;
                int x = 0;
                if (!VerticalText)
                {
                    // The start position is the slot after desIndex: the row start for -1, the
                    // next character's position in the middle, or the row end.
                    if (desIndex == -1)
                    {
                        x = _ptTopLeft.X;
                    }
                    else if (desIndex < _charItems.Count - 1)
                    {
                        // In the middle, the block starts where the character after desIndex
                        // stands now, and that character is pushed later.
                        x = _charItems[desIndex + 1].X;
                    }
                    else
                    {
                        if (_charItems.Count > 0)
                        {
                            tf = GetFont(_charItems[_charItems.Count - 1].FontIndex);
                            if (!tf.Italic)
                            {
                                x = _ptTopLeft.X + Width;
                            }
                            else
                            {
                                // After an italic last character the block is pulled back by the
                                // overhang, like AppendChar.
                                x = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
                            }
                        }
                        else
                        {
                            x = _ptTopLeft.X + Width;
                        }
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        if (desIndex == -1)
                        {
                            x = _ptTopLeft.Y;
                        }
                        else if (desIndex < _charItems.Count - 1)
                        {
                            x = _charItems[desIndex + 1].X;
                        }
                        else
                        {
                            // The 2700 types do not pull back after italic; the block starts at
                            // the top Y plus Width.
                            x = _ptTopLeft.Y + Width;
                        }
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        if (desIndex == -1)
                        {
                            x = _ptTopLeft.X;
                        }
                        else if (desIndex < _charItems.Count - 1)
                        {
                            x = _charItems[desIndex + 1].X;
                        }
                        else
                        {
                            if (_charItems.Count > 0)
                            {
                                tf = GetFont(_charItems[_charItems.Count - 1].FontIndex);
                                if (!tf.Italic)
                                {
                                    x = _ptTopLeft.X + Width;
                                }
                                else
                                {
                                    x = _ptTopLeft.X + Width - (int)(InternalHeight * 0.1f + 0.5f);
                                }
                            }
                            else
                            {
                                x = _ptTopLeft.X + Width;
                            }
                        }
                    }
                    else
                    {
                        if (desIndex == -1)
                        {
                            x = _ptTopLeft.Y;
                        }
                        else if (desIndex < _charItems.Count - 1)
                        {
                            x = _charItems[desIndex + 1].X;
                        }
                        else
                        {
                            x = _ptTopLeft.Y - Width;
                        }
                    }
                }
                CharItem item = null;
                // Appending at the end grows the ABC width from the right. An insert in the middle
                // or at the front adds to B and shifts the characters after the pasted block.
                if (desIndex == _charItems.Count - 1)
                {
                    for (int i = srcIndex; i < srcIndex + nCnt; i++)
                    {
                        // Each pasted character is a copy, so the items in the source array keep
                        // their own X values.
                        item = items[i].Copy();
                        item.X = x;
                        tf = GetFont(item.FontIndex);
                        fc.Font = tf;
                        abc = fc.GetCharAbcWidths(item.Data);
                        nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                        // Pasting into an empty row takes the first pasted character's metrics and
                        // font as the row defaults.
                        if (_charItems.Count == 0)
                        {
                            _abcWidth = abc;
                            _nExternalLeading = 0;
                            _nAscent = fc.TEXTMETRIC.tmAscent;
                            _nDescent = fc.TEXTMETRIC.tmDescent;
                            _nDefaultFontIndex = item.FontIndex;
                        }
                        else
                        {
                            _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                            _abcWidth.abcC = abc.abcC;
                            _nExternalLeading = 0;
                            _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                            _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                        }
                        _charItems.Add(item);
                        desIndex++;
                        // The last pasted italic character gets its overhang added to the style
                        // length, so shading and underline cover the lean.
                        if (i == srcIndex + nCnt - 1 && tf.Italic)
                        {
                            if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                AddStyles(item.X, fc.GetCharHeight() + (int)(InternalHeight * 0.1f + 0.5f), tf);
                            else
                                AddStyles(item.X, nCharWidth + (int)(InternalHeight * 0.1f + 0.5f), tf);
                        }
                        else
                        {
                            if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                                AddStyles(item.X, fc.GetCharHeight(), tf);
                            else
                                AddStyles(item.X, nCharWidth, tf);
                        }

                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                        {
                            x -= nCharWidth;
                        }
                        else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            x += fc.GetCharHeight();
                        }
                        else
                        {
                            x += nCharWidth;
                        }
                    }
                }
                else
                {
                    for (int i = srcIndex; i < srcIndex + nCnt; i++)
                    {
                        item = items[i].Copy();
                        item.X = x;
                        tf = GetFont(item.FontIndex);
                        fc.Font = tf;
                        abc = fc.GetCharAbcWidths(item.Data);
                        nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                        // nSumWidth totals the advance widths for the shift after the loop.
                        nSumWidth += nCharWidth;
                        // With desIndex at -1 only the first pasted character goes through this
                        // branch, because desIndex is 0 after it; later characters are added to B.
                        if (desIndex == -1)
                        {
                            _abcWidth.abcB += (uint)(_abcWidth.abcA + abc.abcB + abc.abcC);
                            _abcWidth.abcA = abc.abcA;
                            _nDefaultFontIndex = item.FontIndex;
                        }
                        else
                        {
                            _abcWidth.abcB += (uint)(nCharWidth);
                        }
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                        // The later characters are not shifted yet; they all move at once after
                        // the loop.
                        _charItems.Insert(desIndex + 1, item);
                        if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                            InsertStyles(item.X, fc.GetCharHeight(), tf);
                        else
                            InsertStyles(item.X, nCharWidth, tf);

                        // desIndex moves with each character so the next copy goes after the one
                        // just inserted.
                        desIndex++;
                        if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                        {
                            x -= nCharWidth;
                        }
                        else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        {
                            x += fc.GetCharHeight();
                        }
                        else
                        {
                            x += nCharWidth;
                        }
                    }
                    // After the loop desIndex points at the last pasted character, so everything
                    // after it is shifted by the total pasted width.
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        for (int i = desIndex + 1; i < _charItems.Count; i++)
                        {
                            _charItems[i].X -= nSumWidth;
                        }
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        // In the height-advancing types the shift is the distance from the first
                        // pasted character's position to the running x, the total of the pasted
                        // heights.
                        nSumWidth = x - _charItems[desIndex + 1 - nCnt].X;
                        for (int i = desIndex + 1; i < _charItems.Count; i++)
                        {
                            _charItems[i].X += nSumWidth;
                        }
                    }
                    else
                    {
                        for (int i = desIndex + 1; i < _charItems.Count; i++)
                        {
                            _charItems[i].X += nSumWidth;
                        }
                    }
                }
                // Paste updates metrics and styles but calls neither RowHeightChanged, SetClipRect
                // nor SetCaret, so nothing is sent to the parent from here.
                fc = null;
            }
        }

        public void Paste(CharIndex index, CharItem[] items, int srcIndex, int nCnt)
        {
            // Takes the slot from the index and forwards it to the int overload.
            Paste(index.SubIndex, items, srcIndex, nCnt);
        }

        /// <summary>
        /// An index of -1 on a non-empty row takes the first character's font. Other out-of-range
        /// indexes leave the current font as it is.
        /// </summary>
        public void SetCurrentFont(CharIndex index)
        {
            if (index.SubIndex < 0 || index.SubIndex >= _charItems.Count)
            {
                if (index.SubIndex == -1 && _charItems.Count >= 1)
                {
                    SetCurrentFont((_charItems[0] as CharItem).FontIndex);
                }
                return;
            }
            SetCurrentFont((_charItems[index.SubIndex] as CharItem).FontIndex);
        }
        
        public void SetCurrentFont(int nFontIndex)
        {
            // The parent holds the current font; this row only picks which index to pass on.
            _piParent.SetCurrentFont(nFontIndex);
        }

        /// <summary>
        /// This moves every character and style rectangle by cx along the X of the stored
        /// positions. A zero delta does nothing.
        /// </summary>
        private void LocationChanged_900(int cx)
        {
            lock (this)
            {
                if (cx == 0)
                {
                    return;
                }
                for (int i = 0; i < _charItems.Count; i++)
                {
                    _charItems[i].X += cx;
                }
                _ssStyles.Offset(cx, 0);
            }
        }

        /// <summary>
        /// Shifts every character and the style set by cx along the X of their stored positions. A
        /// zero delta does nothing.
        /// </summary>
        private void LocationChanged(int cx)
        {
            lock (this)
            {
                if (cx == 0)
                {
                    return;
                }
                for (int i = 0; i < _charItems.Count; i++)
                {
                    _charItems[i].X += cx;
                }
                _ssStyles.Offset(cx, 0);
            }
        }

        /// <summary>
        /// This turns a paragraph and row selection into an inclusive character range in this row.
        /// Start indexes refer to the character before the range, so +1 is added. The result is
        /// clamped to 0..Length-1 and sorted. A row that the selection only passes, starting after
        /// its last character or ending before its first, gives Minimum one above Maximum: no
        /// characters.
        /// </summary>
        private NumericRange GetCharsInRange(UpdateRange range)
        {
            lock (this)
            {
                int nParaIndex = GetParagraphIndex();
                int nRowIndex = GetRowIndex();
                UpdateRange rangeEdit = range.Sorted();
                NumericRange nr = new NumericRange();
                if (nParaIndex == rangeEdit.StartParagraphIndex && nParaIndex == rangeEdit.EndParagraphIndex)
                {
                    if (nRowIndex == rangeEdit.StartRowIndex && nRowIndex == rangeEdit.EndRowIndex)
                    {
                        // The start is clamped to Length-1, so a start at the row end still gives
                        // a valid index and never runs past the list.
                        nr.Minimum = Math.Min(rangeEdit.StartSubIndex + 1, Length - 1);
                        // EndSubIndex is already the last character in the range, so it needs no
                        // +1.
                        nr.Maximum = rangeEdit.EndSubIndex;
                    }
                    else if (nRowIndex == rangeEdit.StartRowIndex && nRowIndex < rangeEdit.EndRowIndex)
                    {
                        if (rangeEdit.StartSubIndex == Length - 1)
                        {
                            return new NumericRange(Length - 1, Length);
                        }
                        nr.Minimum = Math.Min(rangeEdit.StartSubIndex + 1, Length - 1);
                        nr.Maximum = Length - 1;
                    }
                    else if (nRowIndex > rangeEdit.StartRowIndex && nRowIndex == rangeEdit.EndRowIndex)
                    {
                        if (rangeEdit.EndSubIndex == -1)
                        {
                            return new NumericRange(-1, 0);
                        }
                        nr.Minimum = 0;
                        nr.Maximum = rangeEdit.EndSubIndex;
                    }
                    else
                    {
                        nr.Minimum = 0;
                        nr.Maximum = Length - 1;
                    }
                }
                else if (nParaIndex == rangeEdit.StartParagraphIndex && nParaIndex < rangeEdit.EndParagraphIndex)
                {
                    if (nRowIndex == rangeEdit.StartRowIndex)
                    {
                        if (rangeEdit.StartSubIndex == Length - 1)
                        {
                            return new NumericRange(Length - 1, Length);
                        }
                        nr.Minimum = Math.Min(rangeEdit.StartSubIndex + 1, Length - 1);
                        nr.Maximum = Length - 1;
                    }
                    else
                    {
                        nr.Minimum = 0;
                        nr.Maximum = Length - 1;
                    }
                }
                else if (nParaIndex > rangeEdit.StartParagraphIndex && nParaIndex == rangeEdit.EndParagraphIndex)
                {
                    if (nRowIndex == rangeEdit.EndRowIndex)
                    {
                        if (rangeEdit.EndSubIndex == -1)
                        {
                            return new NumericRange(-1, 0);
                        }
                        nr.Minimum = 0;
                        nr.Maximum = rangeEdit.EndSubIndex;
                    }
                    else
                    {
                        nr.Minimum = 0;
                        nr.Maximum = Length - 1;
                    }
                }
                else
                {
                    nr.Minimum = 0;
                    nr.Maximum = Length - 1;
                }
                nr.Sort();
                // Clamping keeps the range inside the row. Example: Length 5, a start of -1 and an
                // end of 9 in one row give Minimum 0 and Maximum 4.
                if (nr.Minimum < 0)
                {
                    nr.Minimum = 0;
                }
                nr.Maximum = Math.Min(nr.Maximum, Length - 1);
                return nr.Sorted();
            }
        }

        /// <summary>
        /// Returns the live item, not a copy, or null outside 0 to Count-1.
        /// </summary>
        public CharItem GetCharItem(CharIndex index)
        {
            if (index.SubIndex < 0 || index.SubIndex >= _charItems.Count)
            {
                return null;
            }
            return _charItems[index.SubIndex];
        }

        public int GetCharItemIndex(CharItem item)
        {
            return _charItems.IndexOf(item);
        }

        /// <summary>
        /// This returns the start of the slot after the index: the row start for a negative index,
        /// the next character's position in the middle, or the row end after the last character.
        /// </summary>
        public System.Drawing.Point GetCharPosition(CharIndex index)
        {
            lock (this)
            {
                if (!VerticalText)
                {
                    if (index.SubIndex < 0)
                    {
                        return _ptTopLeft;
                    }
                    if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1)
                    {
                        return new Point((_charItems[index.SubIndex + 1] as CharItem).X, _ptTopLeft.Y);
                    }
                    return new Point(_ptTopLeft.X + Width, _ptTopLeft.Y);
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                    {
                        if (index.SubIndex < 0)
                        {
                            // In the 2700 types the row lies to the left of the top-left X, so the
                            // point is moved left by the row height.
                            return new Point(_ptTopLeft.X - Height, _ptTopLeft.Y);
                        }
                        if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1)
                        {
                            return new Point(_ptTopLeft.X - Height, (_charItems[index.SubIndex + 1] as CharItem).X);
                        }
                        return new Point(_ptTopLeft.X - Height, _ptTopLeft.Y + Width);
                    }
                    else if (VerticalType == VerticalTextType.Escapement0_Orientation0)
                    {
                        if (index.SubIndex < 0)
                        {
                            return _ptTopLeft;
                        }
                        if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1)
                        {
                            return new Point((_charItems[index.SubIndex + 1] as CharItem).X, _ptTopLeft.Y);
                        }
                        return new Point(_ptTopLeft.X + Width, _ptTopLeft.Y);
                    }
                    else if (VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        if (index.SubIndex < 0)
                        {
                            return _ptTopLeft;
                        }
                        if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1)
                        {
                            return new Point((_charItems[index.SubIndex + 1] as CharItem).X, _ptTopLeft.Y);
                        }
                        return new Point(_ptTopLeft.X + Width, _ptTopLeft.Y);
                    }
                    else
                    {
                        if (index.SubIndex < 0)
                        {
                            return _ptTopLeft;
                        }
                        // In the 900/900 type X stays at the row's X, and the stored position is
                        // the Y.
                        if (index.SubIndex >= 0 && index.SubIndex < _charItems.Count - 1)
                        {
                            return new Point(_ptTopLeft.X, (_charItems[index.SubIndex + 1] as CharItem).X);
                        }
                        return new Point(_ptTopLeft.X, _ptTopLeft.Y - Width);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one rectangle over this row's selected characters: the full row height across,
        /// and from the first selected position to the next character's along the row.
        /// </summary>
        public Region GetCharsRgn(UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                {
                    return new Region(Rectangle.Empty);
                }
                NumericRange nr = GetCharsInRange(range);
                if (nr.Minimum > nr.Maximum)
                {
                    return new Region(Rectangle.Empty);
                }
                Rectangle rect = new Rectangle();
                if (!VerticalText)
                {
                    rect = new Rectangle((_charItems[nr.Minimum] as CharItem).X, _ptTopLeft.Y, 0, Height);
                    if (nr.Maximum < _charItems.Count - 1)
                    {
                        rect.Width = (_charItems[nr.Maximum + 1] as CharItem).X - rect.X;
                    }
                    else
                    {
                        // Example: row X 10, Width 90 and a first selected character at 60 give a
                        // width of 40.
                        rect.Width = Width - (rect.X - _ptTopLeft.X);
                    }
                }
                else
                {
                    if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                    {
                        rect = new Rectangle((_charItems[nr.Minimum] as CharItem).X, _ptTopLeft.Y, 0, Height);
                        if (nr.Maximum < _charItems.Count - 1)
                        {
                            rect.Width = (_charItems[nr.Maximum + 1] as CharItem).X - rect.X;
                        }
                        else
                        {
                            rect.Width = Width - (rect.X - _ptTopLeft.X);
                        }
                    }
                    else
                    {
                        // The 2700 and 900/900 types share this branch, with the rectangle left of
                        // X and running down along Y.
                        rect = new Rectangle(_ptTopLeft.X - Height, (_charItems[nr.Minimum] as CharItem).X, Height, 0);
                        if (nr.Maximum < _charItems.Count - 1)
                        {
                            rect.Height = (_charItems[nr.Maximum + 1] as CharItem).X - rect.Y;
                        }
                        else
                        {
                            rect.Height = Width - (rect.Y - _ptTopLeft.Y);
                        }
                    }
                }
                return new Region(rect);
            }
        }

        /// <summary>
        /// This widens the range around the index over neighbouring characters of the same
        /// CharType, as for selecting a word with a double click. An empty row gives an empty
        /// range.
        /// </summary>
        public UpdateRange GetSimilarChars(CharIndex index)
        {
            lock (this)
            {
                if (Length == 0)
                {
                    return UpdateRange.Empty;
                }
                UpdateRange range = new UpdateRange(index, index);
                // At -1 the first character sets the type. Otherwise the range starts one before,
                // so the character at the index is inside it.
                if (index.SubIndex == -1)
                {
                    range.EndSubIndex += 1;
                }
                else
                {
                    range.StartSubIndex -= 1;
                }
                // The type comes from the character at EndSubIndex, which is the one at the index,
                // or the first character for -1.
                CharType ct = GetCharType((_charItems[range.EndSubIndex] as CharItem).Data);
                // The backward walk starts one before the index, and each match moves the start
                // back. Example: text "ab c" at index 1 gives the range -1 to 1, covering "ab".
                for (int i = range.StartSubIndex; i >= 0; i--)
                {
                    if (GetCharType((_charItems[i] as CharItem).Data) == ct)
                    {
                        range.StartSubIndex -= 1;
                    }
                    else
                    {
                        break;
                    }
                }
                for (int i = range.EndSubIndex + 1; i < _charItems.Count; i++)
                {
                    if (GetCharType((_charItems[i] as CharItem).Data) == ct)
                    {
                        range.EndSubIndex += 1;
                    }
                    else
                    {
                        break;
                    }
                }
                return range;
            }
        }

        public string GetTextInRange(UpdateRange range)
        {
            lock (this)
            {
                UpdateRange rangeEdit = range.Sorted();
                int nCurPageIndex = GetParagraphIndex();
                int nCurRowIndex = GetRowIndex();
                if (_charItems.Count == 0)
                {
                    return string.Empty;
                }
                // Data is appended per character, so the result has one char for each CharItem, in
                // row order.
                NumericRange rg = GetCharsInRange(range);
                StringBuilder sb = new StringBuilder();
                for (int i = rg.Minimum; i <= rg.Maximum; i++)
                {
                    sb.Append((_charItems[i] as CharItem).Data);
                }
                return sb.ToString();
            }
        }

        public List<CharItem> GetCharItemsInRange(UpdateRange range)
        {
            lock (this)
            {
                List<CharItem> lsChars = new List<CharItem>();
                UpdateRange rangeEdit = range.Sorted();
                int nCurPageIndex = GetParagraphIndex();
                int nCurRowIndex = GetRowIndex();
                if (_charItems.Count == 0)
                {
                    return lsChars;
                }
                NumericRange nr = GetCharsInRange(range);
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    // Copies are returned, so the caller can keep or paste them without sharing
                    // this row's items.
                    lsChars.Add((_charItems[i] as CharItem).Copy());
                }
                return lsChars;
            }
        }

        /// <summary>
        /// Letters below 127 count as English and every other letter as Chinese. The checks go in
        /// order, so a control character is never taken as white space.
        /// </summary>
        public CharType GetCharType(char c)
        {
            if (char.IsControl(c))
            {
                return CharType.Control;
            }
            else if (char.IsLetter(c))
            {
                // Example: "a" gives Letter_English, while a letter such as "é" gives
                // Letter_Chinese, since only a code below 127 is tested.
                if (c < (char)127)
                {
                    return CharType.Letter_English;
                }
                else
                {
                    return CharType.Letter_Chinese;
                }
            }
            else if (char.IsNumber(c))
            {
                return CharType.Number;
            }
            else if (char.IsSeparator(c))
            {
                // A space is a separator, so it is caught here before the white-space test.
                return CharType.Separator;
            }
            else if (char.IsSymbol(c))
            {
                return CharType.Symbol;
            }
            else if (char.IsWhiteSpace(c))
            {
                return CharType.WhiteSpace;
            }
            return CharType.Other;
        }

        /// <summary>
        /// This gives the range the font indexes in lsIndexs, in order, one per character, and
        /// takes them off the front of the list. The list needs at least as many entries as the
        /// range, and it is emptied by the call.
        /// </summary>
        public void SetFontIndex(UpdateRange range, List<int> lsIndexs)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                // Every font edit below rebuilds positions, ABC width, metrics and styles from the
                // row start, because a change in the range can move everything after it.
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                // The characters before the range keep their positions, but they are measured
                // again so the running x and the metrics are right when the range begins.
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    item.FontIndex = lsIndexs[0];
                    lsIndexs.RemoveAt(0);
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    // i is 0 only when the range starts at the first character, so only then does
                    // this branch reset the row defaults.
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                // Characters after the range are moved to follow the re-measured range, so a wider
                // font pushes them along.
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetFont(TFont font, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                // The characters before the range keep their positions; only x advances over them.
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                // A copy of the font is used so the caller's object is not changed, and it is
                // added to the table only if it is not there yet.
                tf = font.Copy();
                // fc is set once here, because every character in the range gets the same font.
                fc.Font = tf;
                int nTmpIndex = GetFontIndex(tf);
                if (nTmpIndex == -1)
                {
                    nTmpIndex = AddFont(tf);
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    item.FontIndex = nTmpIndex;
                    // fc still holds the copied font, so each character in the range is measured
                    // in it.
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Applies one font to every character and rebuilds the row in one pass. The caller's font
        /// object is copied before it is added to the table.
        /// </summary>
        public void SetFontAll(TFont font)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                tf = font.Copy();
                fc.Font = tf;
                int nTmpIndex = GetFontIndex(tf);
                if (nTmpIndex == -1)
                {
                    nTmpIndex = AddFont(tf);
                }
                // Example: three characters of widths 8, 9 and 10 from X 0 end up at 0, 8 and 17.
                for (int i = 0; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    item.FontIndex = nTmpIndex;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetFontFamily(string familyName, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    // The family is set on the table's own font object, so every character sharing
                    // that index sees the change before AddFont runs.
                    tf.FamilyName = familyName;
                    // AddFont registers the changed font and returns the index to use. Whether
                    // that index is new or existing depends on the parent.
                    item.FontIndex = AddFont(tf);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;                      
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetFontSize(float fFontSize, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                // Same rebuild as SetFont, but each character in the range keeps its font and only
                // the size changes.
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    // The characters before the range get their X set again here, which the other
                    // setters leave alone.
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    // In SetFontSize Escapement0_Orientation0 and Escapement900_0rientation2700
                    // advance by character height.
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    // The size is set on the shared table font before it is added again, so other
                    // characters that use the same index see the new size.
                    tf.FontSize = fFontSize;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the size of the characters in the range by the same path as SetFontSize. The
        /// superscript flag itself is set by SetFontSuperscript.
        /// </summary>
        public void SetSup(float fFontSize, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    tf.FontSize = fFontSize;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the size of the characters in the range by the same path as SetFontSize. The
        /// subscript flag is set by SetFontSubscript.
        /// </summary>
        public void SetSub(float fFontSize, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    tf.FontSize = fFontSize;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth; 
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetFontItalic(bool bItalic, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth; 
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    // Italic changes the advance, and Width adds an overhang after an italic last
                    // character, so the whole row is laid out again.
                    tf.Italic = bItalic;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                // The static IsItalic keeps the last italic state set by any row.
                IsItalic = bItalic;
            }
        }

        public void SetFontBold(bool bBold, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    // Bold can change the advance, so the characters after the range are moved
                    // too.
                    tf.Bold = bBold;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth; 
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Underline changes only the style rectangles and leaves widths alone, so positions and
        /// metrics are not rebuilt.
        /// </summary>
        public void SetFontUnderLine(bool bUnderLine, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                CharItem item = null;
                int nCharWidth = 0;
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.UnderLine = bUnderLine;
                        item.FontIndex = AddFont(tf);
                        // hasunderline mirrors the font flag on the character itself.
                        item.hasunderline = bUnderLine;
                        // GetCharWidth gives the gap to the next position, so the underline covers
                        // the span that the character occupies.
                        nCharWidth = GetCharWidth(i);
                        if (tf.UnderLine)
                        {
                            // The 900/900 type passes a negative length, so the rectangle runs
                            // toward smaller Y.
                            _ssStyles.SetUnderLineRect(item.X, -nCharWidth);
                        }
                        else
                        {
                            _ssStyles.EraseUnderLineRect(item.X, -nCharWidth);
                        }
                    }
                }
                else
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.UnderLine = bUnderLine;
                        item.FontIndex = AddFont(tf);
                        item.hasunderline = bUnderLine;
                        nCharWidth = GetCharWidth(i);
                        if (tf.UnderLine)
                        {
                            _ssStyles.SetUnderLineRect(item.X, nCharWidth);
                        }
                        else
                        {
                            _ssStyles.EraseUnderLineRect(item.X, nCharWidth);
                        }
                    }
                }
            }
        }

        public void SetFontSuperscript(bool bSuperscript, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                // Superscript starts from Y in the vertical types that run along Y.
                // Escapement0_Orientation0 and Escapement900_0rientation2700 advance by
                // character height.
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        // External leading is not touched in this pass, so it stays at the zero
                        // set before the loops.
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    // Styles here always take the advance width, even in the height-advancing
                    // types.
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;                      
                    }
                    else
                    {
                        x += nCharWidth; 
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    tf.Superscript = bSuperscript;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else
                    {
                        x += nCharWidth;  
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetFontSubscript(bool bSubscript, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                // x starts from Y in every vertical type except Escapement0_Orientation0.
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth; 
                    }
                    else
                    {
                        // Only the 900/900 type moves backward; all other types advance by the
                        // advance width.
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    tf.Subscript = bSubscript;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else
                    { 
                        x += nCharWidth; 
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else
                    {
                        x += nCharWidth; 
                    }
                }
            }
        }

        /// <summary>
        /// A rim changes only the rim rectangles over each character's current width, without
        /// moving any character.
        /// </summary>
        public void SetFontRim(bool bRim, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                CharItem item = null;
                int nCharWidth = 0;
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.Rim = bRim;
                        item.FontIndex = AddFont(tf);
                        // hasrim mirrors the font flag on the character itself.
                        item.hasrim = bRim;
                        nCharWidth = GetCharWidth(i);
                        if (tf.Rim)
                        {
                            _ssStyles.SetRimRect(item.X, -nCharWidth);
                        }
                        else
                        {
                            _ssStyles.EraseRimRect(item.X, -nCharWidth);
                        }
                    }
                }
                else
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.Rim = bRim;
                        item.hasrim = bRim;
                        item.FontIndex = AddFont(tf);
                        // The rim covers the span up to the next character's position, as the
                        // underline does.
                        nCharWidth = GetCharWidth(i);
                        FontCharacter fc = GetFontCharacter();
                        fc.SetFont(tf);
                        if (tf.Rim)
                        {
                            if(VerticalText && VerticalType==VerticalTextType.Escapement900_0rientation2700)
                                _ssStyles.SetRimRect(item.X, nCharWidth);
                            else
                                _ssStyles.SetRimRect(item.X, nCharWidth);
                        }
                        else
                        {
                            if(VerticalText && VerticalType==VerticalTextType.Escapement900_0rientation2700)
                                _ssStyles.EraseRimRect(item.X, nCharWidth);
                            else
                                _ssStyles.EraseRimRect(item.X, nCharWidth);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shading changes only the font flags. DrawRow reads the flags when it draws, so no
        /// rectangles are changed here.
        /// </summary>
        public void SetFontShading(bool bShading, WndAPI.HatchStyles hsShadingStyle, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                CharItem item = null;
                int nCharWidth = 0;
                if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.Shading = bShading;
                        tf.ShadingStyle = hsShadingStyle;
                        // AddFont gives the changed font's index, and DrawRow later reads Shading
                        // and ShadingStyle through that index.
                        item.FontIndex = AddFont(tf);
                        nCharWidth = GetCharWidth(i);
                        
                    }
                }
                else
                {
                    for (int i = nr.Minimum; i <= nr.Maximum; i++)
                    {
                        item = _charItems[i];
                        tf = GetFont(item.FontIndex);
                        tf.Shading = bShading;
                        tf.ShadingStyle = hsShadingStyle;
                        item.FontIndex = AddFont(tf);
                        nCharWidth = GetCharWidth(i);
                    }
                }
            }
        }
        /// <summary>
        /// Stores a justification value on each font in the range, then measures the whole row
        /// again with the updated fonts.
        /// </summary>
        public void SetTextJustification(float fTextJustification, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    tf.TextJustification = fTextJustification;
                    item.FontIndex = AddFont(tf);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.Font = tf;
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        public void SetTextEffect(TextEffect te, UpdateRange range)
        {
            lock (this)
            {
                if (_charItems.Count == 0)
                    return;
                NumericRange nr = GetCharsInRange(range);
                TFont tf = null;
                FontCharacter fc = GetFontCharacter();
                TextAPI.ABC abc = new TextAPI.ABC();
                int nCharWidth = 0;
                int x = _ptTopLeft.X;
                if (VerticalText && VerticalType != VerticalTextType.Escapement0_Orientation0 && VerticalType != VerticalTextType.Escapement900_0rientation2700)
                {
                    x = _ptTopLeft.Y;
                }
                _abcWidth = new TextAPI.ABC();
                _ssStyles.Clear();
                _nExternalLeading = 0;
                _nAscent = _nDescent = 0;
                CharItem item = null;
                for (int i = 0; i < nr.Minimum; i++)
                {
                    item = _charItems[i];
                    tf = GetFont(item.FontIndex);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;                      
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Minimum; i <= nr.Maximum; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    // The effect is set on the table font and added again, then the row is
                    // measured again with SetFont on the measurer.
                    tf.Effect = te;
                    item.FontIndex = AddFont(tf);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth; 
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
                for (int i = nr.Maximum + 1; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    item.X = x;
                    tf = GetFont(item.FontIndex);
                    fc.SetFont(tf);
                    abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        // When the first character comes after the range, external leading is
                        // taken from the font here. Later characters set it back to zero.
                        _nExternalLeading = fc.TEXTMETRIC.tmExternalLeading;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    if (VerticalText && VerticalType == VerticalTextType.Escapement900_Orientation900)
                    {
                        x -= nCharWidth;
                    }
                    else if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                    }
                    else
                    {
                        x += nCharWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Joins each character's own text, in row order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CharItem item in _charItems)
            {
                sb.Append(item.ToString());
            }
            return sb.ToString();
        }

        public CharItem[] ToCharItemArray()
        {
            // The array is new, but its items are the row's live CharItem objects.
            return _charItems.ToArray();
        }

        /// <summary>
        /// This re-lays the row for a new orientation. It resets the style set's orientation,
        /// realigns the text block, then places every character from the row start.
        /// </summary>
        public void DirectionChanged(Point pt)
        {
            lock (this)
            {
                // The new top-left is stored first, so the alignment and the positions after it
                // use it.
                _ptTopLeft = pt;
                _ssStyles.VerticalText = VerticalText;
                _ssStyles.VerticalType = VerticalType;
                _ssStyles.Clear();
                _abcWidth = new TextAPI.ABC();
                // The text block is realigned before the characters are placed. For left alignment
                // it is centred vertically in the valid area.
                if (_piParent._gtParent.textalign == TextAlign.Center)
                    _piParent._gtParent.CenterCenter();
                else if (_piParent._gtParent.textalign == TextAlign.Left)
                    _piParent._gtParent.EndDrag(0, (int)(PageOffset.Y + PageMargin.Height+(PageValidSize.Height-Height)/2-_piParent._gtParent.Position.Y+0.5));
                int nCharWidth = 0;
                int x = 0;
                CharItem item = null;
                for (int i = 0; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    TFont tf = GetFont(item.FontIndex);
                    FontCharacter fc = GetFontCharacter();
                    fc.SetFont(tf);
                    TextAPI.ABC abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    // x adds the character height for every character after the first, so in the
                    // height-advancing types each one goes below the one before.
                    if (i > 0)
                        x += fc.GetCharHeight();
                    if (!VerticalText)
                    {
                        // In the other types each character goes at the current Width, which
                        // already includes the characters before it because _abcWidth grows later
                        // in the same pass.
                        item.X = _ptTopLeft.X + Width;
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            item.X = _ptTopLeft.Y + Width;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            item.X = _ptTopLeft.X + x;
                        }
                        else
                        {
                            item.X = _ptTopLeft.Y - Width;
                        }
                    }
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }
                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    fc = null;
                }
            }
        }

        /// <summary>
        /// This places every character again from the row start in its orientation and rebuilds the
        /// metrics and styles.
        /// </summary>
        public void RealignAllText()
        {
            lock (this)
            {
                _ssStyles.Clear();
                _abcWidth = new TextAPI.ABC();
                int nCharWidth = 0;
                // x sums the character heights for the two height-advancing types; Width gives the
                // positions for the others.
                int x = 0;
                CharItem item = null;
                for (int i = 0; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    TFont tf = GetFont(item.FontIndex);
                    FontCharacter fc = GetFontCharacter();
                    fc.SetFont(tf);
                    TextAPI.ABC abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (!VerticalText)
                    {
                        item.X = _ptTopLeft.X + Width;
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            item.X = _ptTopLeft.Y + Width;
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            item.X = _ptTopLeft.X + x;
                        }
                        else
                        {
                            item.X = _ptTopLeft.Y - Width;
                        }
                    }
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }

                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    else
                        AddStyles(item.X, nCharWidth, tf);
                    // x grows by each character's height after it is placed, so the next one
                    // starts past it.
                    x += fc.GetCharHeight();
                    fc = null;
                }
            }
        }
        /// <summary>
        /// This keeps only the characters that fit in the page's valid width and removes the rest.
        /// A row that already fits is left unchanged.
        /// </summary>
        public void AutoTruncation()
        {
            if (Width <= PageValidSize.Width)
                return;
            lock (this)
            {
                _ssStyles.Clear();
                _abcWidth = new TextAPI.ABC();
                int nCharWidth = 0;
                // x is the running offset from the row start, and the positions are rebuilt from
                // it as characters are kept.
                int x = 0;
                CharItem item = null;
                int i = 0;
                for (i = 0; i < _charItems.Count; i++)
                {
                    item = _charItems[i];
                    TFont tf = GetFont(item.FontIndex);
                    FontCharacter fc = GetFontCharacter();
                    fc.SetFont(tf);
                    TextAPI.ABC abc = fc.GetCharAbcWidths(item.Data);
                    nCharWidth = (int)(abc.abcA + abc.abcB + abc.abcC);
                    if (!VerticalText)
                    {
                        if (!tf.Italic)
                        {
                            // Italic characters need room for their overhang of a tenth of the
                            // internal height, like Width.
                            if (x + nCharWidth > PageValidSize.Width)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (x + nCharWidth + (int)(InternalHeight * 0.1f + 0.5f) > PageValidSize.Width)
                            {
                                break;
                            }
                        }
                        item.X = _ptTopLeft.X + x; //trucation.
                    }
                    else
                    {
                        if (VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
                        {
                            // The 2700 and 900/900 types are placed but never cut here.
                            item.X = _ptTopLeft.Y + x;                           
                        }
                        else if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
                        {
                            if (!tf.Italic)
                            {
                                if (x + fc.GetCharHeight() > PageValidSize.Width)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                if (x + fc.GetCharHeight() + (int)(InternalHeight * 0.1f + 0.5f) > PageValidSize.Width)
                                {
                                    break;
                                }
                            }
                            item.X = _ptTopLeft.X + x;
                        }
                        else
                        {
                            item.X = _ptTopLeft.Y - x;
                        }
                    }
                    if (i == 0)
                    {
                        _abcWidth = abc;
                        _nExternalLeading = 0;
                        _nAscent = fc.TEXTMETRIC.tmAscent;
                        _nDescent = fc.TEXTMETRIC.tmDescent;
                        _nDefaultFontIndex = item.FontIndex;
                    }
                    else
                    {
                        _abcWidth.abcB += (uint)(_abcWidth.abcC + abc.abcA + abc.abcB);
                        _abcWidth.abcC = abc.abcC;
                        _nExternalLeading = 0;
                        _nAscent = Math.Max(_nAscent, fc.TEXTMETRIC.tmAscent);
                        _nDescent = Math.Max(_nDescent, fc.TEXTMETRIC.tmDescent);
                    }

                    if (VerticalText && (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700))
                    {
                        x += fc.GetCharHeight();
                        AddStyles(item.X, fc.GetCharHeight(), tf);
                    }                       
                    else
                    {
                        x += nCharWidth;
                        AddStyles(item.X, nCharWidth, tf);
                    }        
                    fc = null;
                }
                // i is the first character that did not fit, or Count when all fit. Everything
                // from there on is removed.
                _charItems.RemoveRange(i, _charItems.Count - i);
            }
        }
        /// <summary>
        /// This builds an outline path of the row's characters in each one's font family and style,
        /// centred in its cell. It is used where text must be drawn as shapes.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath GetGraphicsPath()
        {
            // gp collects the whole row; dPath is reused for each character and reset first.
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Drawing2D.GraphicsPath dPath = new System.Drawing.Drawing2D.GraphicsPath();
            FontCharacter fc = GetFontCharacter();

            StringFormat stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;
            Point ptBegin = new Point(0, BaseLine.Y);
            Rectangle rect=new Rectangle();
            int baseline = BaseLine.Y;
            TextAPI.ABC abc = new TextAPI.ABC();
            foreach (CharItem item in _charItems)
            {
                TFont tf = GetFont(item.FontIndex);
                fc.Font = tf;
                rect.X = item.X;
                rect.Height = fc.GetCharHeight();
                abc = fc.GetCharAbcWidths(item.Data,0);
                rect.Width = (int)(abc.abcA + abc.abcB + abc.abcC);
                // The cell top is the baseline less the ascent, plus the external leading, less
                // one pixel.
                rect.Y = baseline - fc.TEXTMETRIC.tmAscent + fc.TEXTMETRIC.tmExternalLeading-1;
                
                dPath.Reset();
                // Each glyph is added at the character height as its size, centred in a cell as
                // wide as its advance.
                dPath.AddString(item.Data.ToString(), tf.BaseFont.FontFamily, (int)tf.Style, (float)fc.GetCharHeight(), rect, stringFormat);
               
                
                // A character that cannot be added to the path is skipped so the rest of the row
                // is still drawn.
                try{gp.AddPath(dPath,false);}catch{}

                
            }
            return gp;
        }
        /// <summary>
        /// True when the parent text has exactly two rows. Drawing uses this to keep two rows
        /// inside the valid height.
        /// </summary>
        private bool IsDoubleLineText()
        {
            if (ParentParagraph.ParentText.RowCount == 2)
            {
                return true;
            }
            return false;
        }
    }
}
