/*
 * Steps serial-number text in place and moves the text block to fixed spots on its page.
 * IncreaseSN walks each range in _lsSNRange from its last character leftwards and steps digits and
 * ASCII letters like an odometer, with carries passed to the left. The shared static curcount
 * chooses between a plain step of one and adding a step count. The centring methods work out a
 * target position from the page offset, margin and valid size and hand its distance from
 * _ptTopLeft to EndDrag. For two-paragraph text they first fill doublelineOffsetWidth with
 * per-line offsets. ClearUndoRedo empties both history lists and then notifies the registered
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace MyGraphics
{
    public partial class GText : GBase
    {
        
        /// <summary>
        /// Static fields are shared by every GText instance, so a value set through one object is
        /// seen by all the others.
        /// </summary>
        public static List<TFont> RecordFont = new List<TFont>();
        public static TFont Tf_Insert=null;
        public static bool SNOprator = false;
        public static int[] repeat_record = null;
        public static int[] nupcountvalue = null;
        public static bool Conl_nupcount = true;
        /// <summary>
        /// Step size read by IncreaseSN. Above zero, the last character gets curcount added and
        /// higher positions take carries from that sum. At zero or below, the number is stepped by
        /// one with ordinary carry.
        /// </summary>
        public static int curcount = 0;
        public static bool CheckAddCharRet = false;
        public static int[] DigitTypeRecord = null;
        public static List<System.Collections.ArrayList> InsertZeroNum = null;

        /// <summary>
        /// Characters after StartSubIndex, up to and including EndSubIndex of StartParagraphIndex,
        /// are edited in place. A range whose EndSubIndex is not above StartSubIndex is skipped.
        /// </summary>
        public void IncreaseSN()
        {
            // infoL records that a digit or letter was stepped, breakL ends the walk once a
            // position no longer carries, and zL records a wrap (9 to 0, Z to A) that carries
            // left. They are reset per range, not per character.
            bool ChangeParagraphIndex_infoL = false;
            bool ChangeParagraphIndex_infoL_breakL = false;
            bool ChangeParagraphIndex_infoL_zL = false;
            int curParagraphOriSubIndex = 0;
            foreach (UpdateRange val in _lsSNRange)
            {
                ChangeParagraphIndex_infoL = false;
                ChangeParagraphIndex_infoL_breakL = false;
                ChangeParagraphIndex_infoL_zL = false;
                // Offset from StartSubIndex of the character being edited. It starts at the
                // range's last character and counts down to 1.
                curParagraphOriSubIndex = val.EndSubIndex - val.StartSubIndex;
                // Snapshot of the original characters, taken before any edit, so the carry sums at
                // positions 2 and 3 use unchanged values.
                System.Collections.ArrayList ChangeParagraphIndex_info = new System.Collections.ArrayList();
                for (int i = 0; i < curParagraphOriSubIndex; i++)
                {
                    CharItem curParagraphSubIndex = GetCharItem(new CharIndex(val.StartParagraphIndex, 0, val.StartSubIndex + 1 + i));
                    ChangeParagraphIndex_info.Add(curParagraphSubIndex.Data.ToString());
                }
                // Position counted from the right: 1 for the last character, 2 for the one before
                // it, and so on.
                int curParagraphSubI = 0;
                while (curParagraphOriSubIndex > 0)
                {
                    CharItem Char = GetCharItem(new CharIndex(val.StartParagraphIndex, 0, val.StartSubIndex + curParagraphOriSubIndex));
                    curParagraphSubI = curParagraphSubI + 1;
                    // The 255 bound keeps only Latin-1 characters. Among those, IsDigit matches
                    // just '0' to '9', so the Convert.ToInt32 below always gets a single decimal
                    // digit.
                    if (char.IsDigit(Char.Data) && 255 > Char.Data)
                    {
                        ChangeParagraphIndex_infoL = true;
                        int data = Convert.ToInt32(Char.Data.ToString());
                        // A 9 is treated as carrying, so zL is set at every position, even where
                        // no branch below rewrites the 9.
                        if (data > 8)
                        {
                            if (curParagraphSubI == 1)
                            {
                                if (curcount > 0)
                                {
                                    // A units 9 with a step of curcount lands on (9 + curcount %
                                    // 10) and keeps only the last digit. Example: curcount 3
                                    // gives 9 + 3 = 12, written as '2'.
                                    data = data + curcount % 10;
                                    if (data >= 10)
                                    {
                                        Char.Data = data.ToString()[1];
                                    }
                                    else
                                    {
                                        Char.Data = data.ToString()[0];
                                    }
                                }
                                else
                                {
                                    // Plain step: 9 becomes 0 and the walk moves left to carry.
                                    Char.Data = '0';
                                }
                            }
                            else if (curParagraphSubI == 2 || curcount <= 0)
                            {
                                if (curcount > 0)
                                {
                                    // The carry is the tens of (curcount plus the original last
                                    // digit), and a result of 10 or more is cut to its leading
                                    // digit. Example: curcount 5 with original units 8 gives
                                    // (5+8)/10 = 1, so a tens 9 becomes 10 and is written '0'.
                                    int plusOne = (curcount + Convert.ToInt32(ChangeParagraphIndex_info[ChangeParagraphIndex_info.Count - 1].ToString())) / 10;
                                    if (plusOne >= 10)
                                    {
                                        plusOne = plusOne / 10;
                                    }
                                    if (data + plusOne < 10)
                                    {
                                        Char.Data = (data + plusOne).ToString()[0];
                                    }
                                    else
                                    {
                                        Char.Data = (data + plusOne).ToString()[1];
                                    }
                                }
                                else
                                    Char.Data = '0';
                            }
                            ChangeParagraphIndex_infoL_zL = true;
                        }
                        else
                        {
                            // Digits 0 to 8, which only carry when the added step pushes them past
                            // 9.
                            if (curParagraphSubI == 1)
                            {
                                if (curcount > 0)
                                {
                                    data = data + curcount % 10;
                                    if (data >= 10)
                                    {
                                        Char.Data = data.ToString()[1];
                                    }
                                    else
                                    {
                                        Char.Data = data.ToString()[0];
                                    }
                                }
                                else
                                {
                                    // Plain step with no carry: for example '4' becomes '5', and
                                    // breakL below then stops the walk.
                                    data++;
                                    Char.Data = data.ToString()[0];
                                }
                            }
                            else if (curParagraphSubI == 2)
                            {
                                if (curcount > 0)
                                {
                                    // Example: curcount 7, original last digit '6' and tens '3'
                                    // give (7+6)/10 = 1, so the tens is written '4'.
                                    int plusOne = (curcount + Convert.ToInt32(ChangeParagraphIndex_info[ChangeParagraphIndex_info.Count - 1].ToString())) / 10;

                                    if (plusOne >= 10)
                                    {
                                        plusOne = plusOne / 10;
                                    }
                                        if (data + plusOne < 10)
                                        {
                                            Char.Data = (data + plusOne).ToString()[0];
                                        }
                                        else
                                        {
                                            Char.Data = (data + plusOne).ToString()[1];
                                        }
                                }
                                else
                                {
                                    data++;
                                    Char.Data = data.ToString()[0];
                                }
                            }
                            else if (curParagraphSubI == 3 || curcount <= 0)
                            {
                                if (curcount > 0)
                                {
                                    // The hundreds carry is (curcount plus ten times the range's
                                    // first original character) / 100. A sum past 9 is clamped to
                                    // '9' instead of wrapping. Example: curcount 95 with first
                                    // character '1' gives (95+10)/100 = 1.
                                    int plusOne = (curcount + Convert.ToInt32(ChangeParagraphIndex_info[0].ToString()) * 10) / 100;
                                        if (data + plusOne < 10)
                                        {
                                            Char.Data = (data + plusOne).ToString()[0];
                                        }
                                        else
                                        {
                                            Char.Data = '9';
                                        }
                                }
                                else
                                {
                                    data++;
                                    Char.Data = data.ToString()[0];
                                }
                                
                            }
                            // With a step count, the walk visits every position down to the first
                            // character and stops there. Without one, the first digit that does
                            // not wrap ends it.
                            if (curcount > 0)
                            {
                                if (curParagraphOriSubIndex == 1)
                                {
                                    ChangeParagraphIndex_infoL_breakL = true;
                                }
                            }
                            else
                                ChangeParagraphIndex_infoL_breakL = true;
                        }
                        
                    }
                    else if (char.IsLetter(Char.Data) && 255 > Char.Data)
                    {
                        // Only ASCII A to Z and a to z are stepped. Other Latin-1 letters pass
                        // IsLetter but match neither branch below, so they stay unchanged.
                        char c = Char.Data;
                        // With curcount set, A to Z wraps within its case: 'Y' with curcount 3
                        // gives 'B'.
                        char cFirst = char.IsUpper(Char.Data) ? 'A' : 'a';
                        if (curcount > 0)
                        {
                            // curcount-1 is used because the +1 in the case branches below
                            // supplies the last step.
                            c = (char)(Char.Data + curcount-1);
                            // The wrap is applied only when the original lies within 26 of its
                            // case's base letter, which skips accented Latin-1 letters.
                            if (Char.Data - cFirst < 26)
                                c = (char)(cFirst + (c - cFirst) % 26);
                        }
                        // infoL is set only when the shifted result is still an ASCII letter.
                        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                            ChangeParagraphIndex_infoL = true;
                        if (c >= 'A' && c <= 'Z')
                        {
                            if (c <= 'Y')
                            {
                                c = Convert.ToChar(Convert.ToInt32(c) + 1);
                                Char.Data = c;
                                ChangeParagraphIndex_infoL_breakL = true;
                            }
                            else
                            {
                                // Z wraps to A and sets zL, so the character to the left, letter
                                // or digit, takes the carry. Example: plain step on "A9" gives
                                // "B0".
                                Char.Data = 'A';
                                ChangeParagraphIndex_infoL_zL = true;
                            }
                        }
                        else if (c >= 'a' && c <= 'z')
                        {
                            if (c <= 'y')
                            {
                                c = Convert.ToChar(Convert.ToInt32(c) + 1);
                                Char.Data = c;
                                ChangeParagraphIndex_infoL_breakL = true;
                            }
                            else
                            {
                                Char.Data = 'a';
                                ChangeParagraphIndex_infoL_zL = true;
                            }
                        }
                    }
                    // Stop after a position that took the step without carrying further.
                    if (ChangeParagraphIndex_infoL_breakL)
                    {
                        break;
                    }
                    // A carry out of the first character is dropped rather than widening the text.
                    // Example: a plain step on "99" gives "00".
                    if (ChangeParagraphIndex_infoL_zL && curParagraphOriSubIndex == 1)
                    {
                        break;
                    }
                    curParagraphOriSubIndex--;
                    // Once the range is used up, no step count is set and at least one digit or
                    // letter has been stepped, the offset resets to the full length and the range
                    // is walked again from its last character. Otherwise the range ends.
                    if (curParagraphOriSubIndex > 0 || !ChangeParagraphIndex_infoL || curcount > 0)
                    {
                        if (curParagraphOriSubIndex <= 0)
                        {
                            break;
                        }
                    }
                    else
                    {
                        curParagraphOriSubIndex = val.EndSubIndex - val.StartSubIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Empties the undo and redo histories together, then reports (0, 0) to the callback when
        /// one is registered.
        /// </summary>
        public void ClearUndoRedo()
        {
            _lsJobRecordUndo.Clear();
            _lsJobRecordRedo.Clear();
            if (_undoRedoCallBack != null)
            {
                _undoRedoCallBack(0, 0);
            }
        }

        /// <summary>
        /// The getter re-derives the flag from the paragraph count: 1 gives false and 2 gives true.
        /// Any other count returns the last stored value, so the setter only sticks in that case.
        /// </summary>
        public bool isDline
        {
            get
            {
                if (paragraphitem.Count == 1)
                {
                    isDoubleLine = false;
                }
                else if (paragraphitem.Count == 2)
                {
                    isDoubleLine = true;
                }

                return isDoubleLine;

            }
            set
            {
                isDoubleLine = value;
            }
        }
        /// <summary>
        /// Centres the block both ways. Example: page offset X 0, margin 10, valid width 200, Width
        /// 80 and top-left X 50 give 0+10+60+0.5-50 = 20.5, truncated to 20. The +0.5 before the
        /// int cast rounds positive values only, since negative ones truncate toward zero.
        /// </summary>
        public void CenterCenter()
        {
            if (isDline)
            {
                // The two _ptTopLeft.X terms cancel, so each line's offset is its own centred X
                // minus its Location.X. Both offsets are filled before EndDrag is called.
                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
            }
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
        }

        /// <summary>
        /// Places the block at the valid area's left edge plus a fixed 3-unit gap, and centres it
        /// vertically the same way as CenterCenter.
        /// </summary>
        public void LeftCenter()
        {
            if (isDline)
            {
                // Each line's offset is measured from its own Location.X, so both lines are
                // brought to the same left edge.
                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + 3 + 0.5f - paragraphitem[0].Location.X);
                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + 3 + 0.5f - paragraphitem[1].Location.X);
            }
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + 3 + 0.5f - _ptTopLeft .X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5f - _ptTopLeft.Y));
        }

        /// <summary>
        /// Places the block at the right edge of the valid area, less Width and a 3-unit gap, and
        /// centres it vertically. Example: offset 0, margin 10, valid width 200 and Width 80 give a
        /// target X of 10+200-80-3 = 127 before _ptTopLeft.X is subtracted.
        /// </summary>
        public void RightCenter()
        {
            EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + _sfPageValidSize.Width - Width - 3 + 0.5f - _ptTopLeft.X), (int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 + 0.5f - _ptTopLeft.Y));
        }
    }
}
