/*
 * Editing operations on GText's paragraph, row and character model: typing single characters,
 * pasting strings, and then re-positioning the text box and scrolling its parent panel. AddChar
 * inserts one CharItem at _ciCurrent and advances the cursor. It then recomputes the alignment
 * offsets passed to EndDrag, repaints, and moves the IME composition window while composing.
 * Pasted text is split on '\r', which starts a new row in the same paragraph, and '\n', which
 * starts a new paragraph. PasteStringSilent changes only the data and returns the changed range;
 * the private PasteString also updates the selection, the cursor and the repaint region. The
 * public PasteString and PasteStringForExcel may first paste into a copy of the object to measure
 * its width, then paste for real and re-align. Every entry point locks on the instance, and the
 * public wrappers call the private pastes while already holding that lock.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using WndAPI;
using SPDATA;
using PrintSetup;

using SP_Editor;

using PageSetup;
namespace MyGraphics
{
	/// <summary>
	/// GText 是textbox的后台数据．不进行ＧＵＩ绘制
	/// </summary>
	public partial class GText:GBase
	{		
		//接受任意字符
		public void OnChar(uint nChar,uint nRepCnt, uint nFlags,ArrayList alist1,ArrayList alist)
		{//here is call funtion
            //引用进来进行同步处理
			lock(this)
			{
				// The three-argument overload does the actual character handling; the rest of this
				// block then scrolls the parent panel so the edited text stays visible, all under
				// one lock.
				OnChar(nChar,alist1,alist);
				try //此处使用try catch快速解决光标位置的问题，将换行的滚动归于正常
				{
					// The text box bounds drive both scroll checks below, and each check uses a
					// 9-pixel margin from the visible edge.
					RectangleF rectRow = (RectangleF)GetBound();//行矩形
					// In WinForms, AutoScrollPosition reads back as negative offsets, which is why
					// the checks use Math.Abs; the values written back are positive.
					Point ptAutoScroll = _pnlParent.AutoScrollPosition;
					// Example: a panel 400 wide that is scrolled 100 pixels right gives a
					// threshold of 400 + 100 - 9 = 491, so a bound whose Right is 500 triggers a
					// horizontal scroll.
					if (rectRow.Right >= _pnlParent.Width + Math.Abs(ptAutoScroll.X) - 9)//last row reach the right border
					{
						// When the bound also passes the current scrollable extent, the minimum
						// scroll size is grown first so that the new position lies inside the
						// scroll range.
						if (rectRow.Right >= _pnlParent.AutoScrollMinSize.Width - 9)
						{
							Size sizeAutoScrollMinsize = _pnlParent.AutoScrollMinSize;
							sizeAutoScrollMinsize.Width = (int)rectRow.Right + 9;
							_pnlParent.AutoScrollMinSize = sizeAutoScrollMinsize;

						}
						// Continuing the example, 500 - 400 + 9 = 109, so the right edge ends up 9
						// pixels inside the visible area.
						ptAutoScroll.X = (int)(rectRow.Right-_pnlParent.Width + 9);
						_pnlParent.AutoScrollPosition = ptAutoScroll;

					}

					//判断当前位置是否超过Panel的下边界
					if (rectRow.Bottom >= _pnlParent.Height + Math.Abs(ptAutoScroll.Y) - 9)//last row reach the bottom border
					{
						// Same rule as the horizontal case, applied to the bottom edge and the
						// panel height.
						if (rectRow.Bottom >= _pnlParent.AutoScrollMinSize.Height - 9)
						{
							Size sizeAutoScrollMinsize = _pnlParent.AutoScrollMinSize;
							sizeAutoScrollMinsize.Height = (int)rectRow.Bottom + 9;
							_pnlParent.AutoScrollMinSize = sizeAutoScrollMinsize;
						}
						ptAutoScroll.Y = (int)(rectRow.Bottom - _pnlParent.Height + 9);
						_pnlParent.AutoScrollPosition = ptAutoScroll;

					}

					// The registered callback, if any, receives the scroll point computed above.
					if(_ScrollCallBack != null)
					{
						_ScrollCallBack(ptAutoScroll);
					}
				}			
				catch
				{
				}
			}
		}

		//添加字符
		public void AddChar(char c)
		{
			// Inserts one character at the cursor, moves the cursor past it, re-positions the box
			// for its alignment and repaints. During IME composition it also places the
			// composition window at the caret.
			lock(this)
			{
                //updatingMode模式
				_updatingMode = UpdatingMode.Row;
				// Height before the insert; if it differs afterwards, the box is re-centred
				// vertically as well as horizontally.
				int nOldHeight = Height;
				// Normal typing takes the font from RecordFont for the current page. With
				// SNOprator set, Tf_Insert is used, or RecordFont for _insertCurrentPage when
				// Tf_Insert is null.
				int nFontIndex = 0; 
                //是否进行字体框取回
                if (!SNOprator)
                {
                  nFontIndex = AddFont(RecordFont[RowItem.currentpage]);
                }
                else
                {//手动插入

                    //当插入字体为空时，如pageno插入
                    if (Tf_Insert == null)
                        nFontIndex = AddFont(RecordFont[_insertCurrentPage]);
                    else
                        nFontIndex = AddFont(Tf_Insert);//增加字框到FontCharacter的FontList中，并返回在列表中的位置
                   
                }
                CharItem ciItem = new CharItem(c, nFontIndex);//求出字符对象
				// _ciCurrent has not been advanced yet, so a failed insert leaves the cursor index
				// where it was.
				try
				{
                    //将改字符插入到当前对象所在的段落对象的对右侧的行对象的字符对象序列中
					_paragraphItems[_ciCurrent.ParagraphIndex].AddChar(ciItem, _ciCurrent);
				}
				catch(Exception)
				{
					// NotSetCaret is cleared before the error is reported. The message depends on
					// Language; for any other value no exception is raised and the method simply
					// returns.
					RowItem.NotSetCaret =false ;
					if(Language == LanguageDef.ChineseVersion) //语言版本为中文
                    {
                        throw new Exception("段长超长！");
                    }

                    else if (Language == LanguageDef.EnglishVersion)
                    {
                        throw new Exception("Segment length exceeds limit!");
                    }
                    
					return;
				}
				
				// SubIndex is the index of the character left of the caret (-1 at a row start, as
				// the paste code sets for new rows), so the new character now sits left of the
				// caret.
				++_ciCurrent.SubIndex;
				// When the paragraph height changed, the repaint covers everything from the cursor
				// to the last character instead of only the current row.
				if(_bParagraphHeightChanged)
				{
					_updatingMode = UpdatingMode.Range;
					_urInvalidateRange.StartIndex = _ciCurrent;
					_urInvalidateRange.EndIndex = GetLastCharIndex();			
				}

				// A height change needs both axes re-centred; otherwise only the horizontal offset
				// is recomputed and the vertical argument is 0.
				if (nOldHeight != Height || _bParagraphHeightChanged)
				{//处理高度
					if(_ntextalign == TextAlign.Center)
					{

                        if (isDline)
                        {
                            // In double-line mode, each of the first two paragraphs gets its own
                            // offset: its centred x minus its current x, since the _ptTopLeft
                            // terms cancel. Example: page offset 10, margin 20, valid width 300
                            // and paragraph width 100 give 10 + 20 + 100 + 0.5 = 130.5; with the
                            // paragraph at x 50, the offset is (int)80.5 = 80.
                            doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                            doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));   
                        }
						// EndDrag receives the distance from the current top-left to the centred
						// position, and adding 0.5 before the int cast rounds positive values.
						// Example: offset 10, margin 20, valid width 300, width 120 and top-left x
						// 40 give 10 + 20 + 90 + 0.5 - 40 = 80.5, which becomes 80.
						EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),
							(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
					}
					else if(_ntextalign == TextAlign.Left)
					{
                        // Left alignment keeps x, zeroes the double-line offsets and applies only
                        // vertical centring.
                        if (isDline)
                        {
                            doublelineOffsetWidth[0] =0;
                            doublelineOffsetWidth[1] = 0;
                        }
						EndDrag(0,(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
					}
				}
				else
				{
					// With an unchanged height, all three VerticalType branches below apply the
					// same horizontal-only adjustment.
					if(VerticalType == VerticalTextType.Escapement0_Orientation0)
					{
						if(_ntextalign == TextAlign.Center)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));   
                            }
							EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),0);
						}					
						else if(_ntextalign == TextAlign.Left)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] = 0;
                            }
							EndDrag(0,0);
						}							
					}
					else if(VerticalType == VerticalTextType.Escapement900_0rientation2700)
					{
						if(_ntextalign == TextAlign.Center)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X)); 
                            }
							EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),0);
						}					
						else if(_ntextalign == TextAlign.Left)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = 0;
                                doublelineOffsetWidth[1] =0;
                            }
							EndDrag(0,0);
						}					
					}
					else
					{
						if(_ntextalign == TextAlign.Center)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                                doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
                            }
							EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),0);	
						}					
						else if(_ntextalign == TextAlign.Left)
						{
                            if (isDline)
                            {
                                doublelineOffsetWidth[0] =0;
                                doublelineOffsetWidth[1] = 0;
                            }
							EndDrag(0,0);
						}							
					}
				}

				// InvalidatePage runs after EndDrag, so it sees the updated position.
				InvalidatePage();

				// While composing, the caret is hidden and the composition window is moved next to
				// the new character.
				if(_bCompositing)
				{
					HideCaret();
					ImeController.COMPOSITIONFORM Form = new ImeController.COMPOSITIONFORM();
					// CFS_POINT tells the IME to position the window at ptCurrentPos; rcArea stays
					// empty.
					Form.dwStyle = (uint)ImeController.CFS_POINT;
					Form.rcArea = new WndAPI.RECT();
					Form.ptCurrentPos = new WndAPI.POINT();
					// For horizontal text, x is the caret x and the top is the row baseline minus
					// the font ascent.
					if(!VerticalText)
					{
						Form.ptCurrentPos.x = GetCharPosition(_ciCurrent).X;
						_nCompositionWindowTop = GetRowBaseLine(_ciCurrent).Y - _fcMain.TEXTMETRIC.tmAscent;
					}
					else
					{
						// The two 2700-escapement layouts put the window right of the baseline by
						// ascent + 1 + internal leading, with its top at the caret y.
						if(VerticalType == VerticalTextType.Escapement2700_Orientation2700 || VerticalType == VerticalTextType.Escapement2700_Orientation0)
						{
							Form.ptCurrentPos.x = GetRowBaseLine(_ciCurrent).X + _fcMain.TEXTMETRIC.tmAscent + 1
								+ _fcMain.TEXTMETRIC.tmInternalLeading;
							_nCompositionWindowTop = GetCharPosition(_ciCurrent).Y;
						}
						else if(VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700)
						{
							// These vertical types are placed the same way as horizontal text.
							Form.ptCurrentPos.x = GetCharPosition(_ciCurrent).X;
							_nCompositionWindowTop = GetRowBaseLine(_ciCurrent).Y - _fcMain.TEXTMETRIC.tmAscent ;
						}
						else
						{
							// All remaining vertical types put the window left of the baseline by
							// the ascent.
							Form.ptCurrentPos.x = GetRowBaseLine(_ciCurrent).X - _fcMain.TEXTMETRIC.tmAscent ;
							_nCompositionWindowTop = GetCharPosition(_ciCurrent).Y;
						}
					}
					Form.ptCurrentPos.y = _nCompositionWindowTop;
					// Sends the computed position for _hZALVERO through ImmSetCompositionWindow.
					ImeController.ImmSetCompositionWindow(_hZALVERO,ref Form);
				}
			}
		}
		
        //粘贴字符串
		private UpdateRange PasteStringSilent(int nFontIndex,CharIndex index,string str)
		{	
            //调用该程序时 进行了锁定
			lock(this)
			{
				// Changes only the text model: inserts str at index and returns the range it now
				// covers, without touching the selection, the cursor field or the screen. The
				// input takes one of three paths: plain text, text with '\r' row breaks, or text
				// containing '\n'. Control characters are dropped from every run.
				UpdateRange urSilentInvalidate = new UpdateRange(index,index);
                //文字中不包含换行时
				if(!str.Contains("\n") && !str.Contains("\r"))
				{//操作字符串与段落中间
					// Plain path: every non-control character goes into the current row, and the
					// returned range widens by that count. Example: pasting "abc" at SubIndex 4
					// returns a range ending at SubIndex 7.
					List<CharItem> rowSplittedCharItems = new List<CharItem>();
                    //对字符串的处理（分行处理）
					foreach(char c in str)
					{
						if(char.IsControl(c))
							continue;
						CharItem ci = new CharItem(c,nFontIndex);
						rowSplittedCharItems.Add(ci);
					}
                    //在段落list的index.ParagraphIndex位置进行粘帖操作
					_paragraphItems[index.ParagraphIndex].Paste(index,
						rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);

					urSilentInvalidate.EndSubIndex+= rowSplittedCharItems.Count;
				}
                //当文字中包含 '\r'而不包含换行的情况下
				else if(!str.Contains("\n"))
				{
					//在光标处分割
					int nIndex = str.IndexOf('\r');

					//行内粘帖
					int i = 0;
					// Row-break path: the text before the first '\r' is pasted into the current
					// row, and index moves past it.
					List<CharItem> rowSplittedCharItems = new List<CharItem>();
					for(i = 0;i < nIndex;++i)
					{
						if(char.IsControl(str[i]))
							continue;
						CharItem ci = new CharItem(str[i],nFontIndex);
						rowSplittedCharItems.Add(ci);
					}
					_paragraphItems[index.ParagraphIndex].Paste(index,
						rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);
					index.SubIndex += rowSplittedCharItems.Count;
					rowSplittedCharItems.Clear();

					//分出粘帖行后面的
					if(!IsEndOfRow(index))
					{
						// The characters right of the caret are cut so the '\r' can break the row,
						// and they are re-pasted after the last run. RemoveRange drops SubIndex +
						// 1 items because SubIndex is the last character left of the caret.
						rowSplittedCharItems.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
						//分割出粘帖行的后部分
						rowSplittedCharItems.RemoveRange(0,index.SubIndex + 1);					
						rowSplittedCharItems.TrimExcess();						
						// The range runs from the caret to caret plus the saved count, so exactly
						// the saved tail is deleted.
						UpdateRange urNextRow = new UpdateRange();
						urNextRow.StartIndex = index;
						urNextRow.EndIndex = index;
						urNextRow.EndSubIndex += rowSplittedCharItems.Count;
						_paragraphItems[index.ParagraphIndex].DeleteRange(urNextRow);
					}

					//行间处理
					int n;
					RowItem currentRowItem = null;
					// The loop starts on the first '\r', so currentRowItem always exists before a
					// text run reaches it. Example: "ab\rcd" at a row end puts "ab" in the current
					// row, then inserts one new row holding "cd", leaving SubIndex at 1.
					for(i = nIndex;i < str.Length;++i)
					{
						char ch = str[i];
						if(ch == '\r')
						{
							//add new row
							currentRowItem = new RowItem(_paragraphItems[index.ParagraphIndex],_ptTopLeft,GetFont(nFontIndex));
							// The new row goes right after the caret's row, and SubIndex -1 puts
							// the caret at its start.
							_paragraphItems[index.ParagraphIndex].InsertRowItem(++index.RowIndex,currentRowItem);
							index.SubIndex = -1;
						}
						else
						{					
							int nNewIndex = i;
							// A run ends at the next '\r' or at the string end; setting i to
							// nIndex - 1 makes the loop increment land on that '\r'.
							nIndex = str.IndexOf('\r',i);
							if(nIndex == -1)
							{
								nIndex = str.Length;
							}

							List<CharItem> rowUnionCharItems = new List<CharItem>();
							for(n = nNewIndex;n < nIndex;++n)
							{
								ch = str[n];
								if(char.IsControl(ch))
									continue;
								CharItem ci = new CharItem(ch,nFontIndex);
								rowUnionCharItems.Add(ci);
							}
							currentRowItem.Paste(-1,rowUnionCharItems.ToArray(),0,rowUnionCharItems.Count);
							index.SubIndex += rowUnionCharItems.Count;
							i = nIndex - 1;
						}
					}
					// The saved tail is pasted at the final index after RealignRows, so it follows
					// the last pasted character.
					_paragraphItems[index.ParagraphIndex].RealignRows();

					//分出段落后面的部分
					if(rowSplittedCharItems.Count > 0)
					{
						_paragraphItems[index.ParagraphIndex].Paste(index,rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);
						index.SubIndex += rowSplittedCharItems.Count;
					}
                    //调整段落
					RealignParagraphs();

					// The returned range ends after the re-pasted tail, so it covers the
					// characters moved into the last new row.
					urSilentInvalidate.EndIndex = index.Copy();
				}
				else
				{
					//创建新的段落
					List<ParagraphItem> newParagraphs = new List<ParagraphItem>();//list not array
					// '\n' path: str is first built into detached paragraphs. A '\r' adds a row to
					// the paragraph being built, and a '\n' starts a new paragraph. Because str
					// contains a '\n', at least two paragraphs are built.
					ParagraphItem newParagraph = new ParagraphItem(this,_ptTopLeft);
					RowItem row = newParagraph.GetRow(0);
					newParagraphs.Add(newParagraph);
					List<CharItem> rowUnionCharItems = new List<CharItem>();
					int i, nIndex, n;
					for(i = 0;i < str.Length;++i)
					{
						char ch = str[i];
						if(ch == '\r')
						{
							row = new RowItem(newParagraph,_ptTopLeft,GetFont(nFontIndex));
							newParagraph.AddRowItem(row);
						}
						else if(ch == '\n')
						{
							//add new row
							newParagraph = new ParagraphItem(this,_ptTopLeft);
							row = newParagraph.GetRow(0);
							newParagraphs.Add(newParagraph);
						}
						else
						{
							// A run ends at the first '\r' or '\n' found, or at the end of the
							// string.
							nIndex = str.IndexOfAny(new char[] { '\r', '\n' }, i);
							if(nIndex == -1)
							{
								nIndex = str.IndexOf('\n',i);				
							}
							if(nIndex == -1)
							{
								nIndex = str.Length;				
							}
							int nNewIndex = i;
							for(n = nNewIndex;n < nIndex;++n)
							{
								ch = str[n];
								if(char.IsControl(ch))
									continue;						

								CharItem ci = new CharItem(ch,nFontIndex);
								rowUnionCharItems.Add(ci);
							}
							row.Paste(-1,rowUnionCharItems.ToArray(),0,rowUnionCharItems.Count);
							// The next iteration then handles the break character that ended this
							// run.
							i = nIndex - 1;
							rowUnionCharItems.Clear();
							rowUnionCharItems.TrimExcess();
						}
					}

					if(rowUnionCharItems.Count > 0)
					{
						row.Paste(-1,rowUnionCharItems.ToArray(),0,rowUnionCharItems.Count);
						rowUnionCharItems.Clear();
					}

					// The range ends at the last character of the last built paragraph, moved down
					// by the number of extra paragraphs. Example: "ab\ncd" builds two paragraphs,
					// so EndParagraphIndex grows by 1, EndRowIndex is 0 and EndSubIndex is 1.
					urSilentInvalidate.EndParagraphIndex += newParagraphs.Count - 1;
					urSilentInvalidate.EndRowIndex = newParagraphs[newParagraphs.Count - 1].RowCount - 1;
					urSilentInvalidate.EndSubIndex = newParagraphs[newParagraphs.Count - 1].GetRowLength(urSilentInvalidate.EndRowIndex) - 1;
					//分割当前段落
					newParagraph = _paragraphItems[index.ParagraphIndex].Split(index);
					// The split-off tail goes right after the head. Inserting the built paragraphs
					// at the same position then places them between the head and the tail.
					_paragraphItems.Insert(index.ParagraphIndex + 1,newParagraph);

					//插入新段落
					_paragraphItems.InsertRange(index.ParagraphIndex + 1,newParagraphs);

					//重新规划RowItem
					UnionParagraphs(index.ParagraphIndex,2);
					// The first call works on the head and the first built paragraph; once they
					// are one, the last built paragraph sits at ParagraphIndex + Count - 1, where
					// this call joins it with the tail. For "ab\ncd", the list head, "ab", "cd",
					// tail becomes head+"ab" and "cd"+tail.
					UnionParagraphs(index.ParagraphIndex + newParagraphs.Count - 1,2);
					// Only the paragraphs strictly between the first and last built ones stay
					// unmerged and need realigning; with two built paragraphs this loop does
					// nothing.
					for(i = 1;i < newParagraphs.Count - 1;++i)
					{
						_paragraphItems[index.ParagraphIndex + i].RealignRows();
					}

					RealignParagraphs();
				}
				return urSilentInvalidate;				
			}
		}

		/// <summary>
		/// Visible counterpart of PasteStringSilent, using the same three paths. It also selects
		/// the pasted text in _urSelectedRange, moves _ciCurrent to the paste end and sets
		/// _updatingMode to Range. It invalidates a region covering both the old and the new places
		/// of every shifted character, and hides the caret before returning.
		/// </summary>
		private void PasteString(int nFontIndex,CharIndex index,string str)
		{
            lock(this)
			{

				_urSelectedRange.StartIndex = index.Copy();//选中的开始位置

				if(!str.Contains("\n") && !str.Contains("\r"))
				{//操作字符串与段落中间
					List<CharItem> rowSplittedCharItems = new List<CharItem>();//分割的char列表
					foreach(char c in str)
					{
						if(char.IsControl(c))
							continue;
                        //创建CharItem
						CharItem ci = new CharItem(c,nFontIndex);
						rowSplittedCharItems.Add(ci);
					}

					_paragraphItems[index.ParagraphIndex].Paste(index,
						rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);
					// The repaint range runs from the insert point to the new caret, because index
					// is moved by the pasted count in between.
					_urInvalidateRange.StartIndex = index;
					index.SubIndex+= rowSplittedCharItems.Count;
					_urInvalidateRange.EndIndex = index;
					_updatingMode = UpdatingMode.Range;
					_ciCurrent = index.Copy();
					_urSelectedRange.EndIndex = index.Copy();
					Invalidate(GetUpdateRangeRgn(_urInvalidateRange));
				}
				else if(!str.Contains("\n"))
				{//文字中不包含\n 及换行
					//在光标处分割
					int nIndex = str.IndexOf('\r');//操作字符串中‘\r’所有位置

					//行内分割
					int i = 0;
					List<CharItem> rowSplittedCharItems = new List<CharItem>();
					for(i = 0;i < nIndex;++i)
					{
						if(char.IsControl(str[i]))
							continue;
						CharItem ci = new CharItem(str[i],nFontIndex);
                        //将赋值粘贴的字符串加入到分割列表中
						rowSplittedCharItems.Add(ci);
					}
					_paragraphItems[index.ParagraphIndex].Paste(index,
						rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);
                    //调整粘贴的范围
					_urInvalidateRange.StartIndex = index;
					// The region starts at the insert point and widens below as the row is cut and
					// rows are added.
					_urInvalidateRange.EndIndex = index;
                    
                    //获得受影响变化的区域
					Region rgn = GetUpdateRangeRgn(_urInvalidateRange);
                    //粘贴后的索引位置后移
                    index.SubIndex += rowSplittedCharItems.Count;//添加后的索引右移

					//分出粘帖行后面的 
					rowSplittedCharItems.Clear();//情况行分割列表

                    //如果行不是换行点，则进行以下操作
					if(!IsEndOfRow(index))
					{
                        //获取该行的所有CharItem

						//对该行进行分割
						
						rowSplittedCharItems.AddRange(_paragraphItems[index.ParagraphIndex].GetRowCharItems(index.RowIndex));
						//分割出粘帖行的后部分
						rowSplittedCharItems.RemoveRange(0,index.SubIndex + 1);//将复制粘贴的字符串后的字符添加到分割列表中
						rowSplittedCharItems.TrimExcess();//释放行资源
                        //为更新范围定义具体变量
                        UpdateRange urNextRow = new UpdateRange();
						urNextRow.StartIndex = index;
						urNextRow.EndIndex = index;
                        //行结束索引加上分割到len
						urNextRow.EndSubIndex += rowSplittedCharItems.Count;
                        //进行删除操作
						_paragraphItems[index.ParagraphIndex].DeleteRange(urNextRow);

						// Extends the range over the cut tail so its old location is repainted.
						_urInvalidateRange.EndIndex = urNextRow.EndIndex;

						rgn = GetUpdateRangeRgn(_urInvalidateRange);
					}

					//行间处理
					int n;
					RowItem currentRowItem = null;
					for(i = nIndex;i < str.Length;++i)
					{
						char ch = str[i];//复制粘贴的元素中换行为‘\r’
						if(ch == '\r')
						{
							//add new row 新增一行
							currentRowItem = new RowItem(_paragraphItems[index.ParagraphIndex],_ptTopLeft,GetFont(nFontIndex));
							_paragraphItems[index.ParagraphIndex].InsertRowItem(++index.RowIndex,currentRowItem);
							index.SubIndex = -1;
						}
						else//行中添加字符串的处理（粘贴操作）
						{					
							int nNewIndex = i;
							nIndex = str.IndexOf('\r',i);
							if(nIndex == -1)
							{
                                //当前行
								nIndex = str.Length;
							}

							List<CharItem> rowUnionCharItems = new List<CharItem>();
							for(n = nNewIndex;n < nIndex;++n)
							{//复制粘贴的字符添加到行连接队列
								ch = str[n];
								if(char.IsControl(ch))
									continue;
								CharItem ci = new CharItem(ch,nFontIndex);
								rowUnionCharItems.Add(ci);
							}
							currentRowItem.Paste(-1,rowUnionCharItems.ToArray(),0,rowUnionCharItems.Count);
                            //复制粘贴行中的字符处索引
							index.SubIndex += rowUnionCharItems.Count;
							i = nIndex - 1;
						}
					}
                    //判断范围是否合适
					_urInvalidateRange.EndIndex = index;
					// Regions are unioned rather than replaced, so both old and new text positions
					// are redrawn.
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                    //调整行
					_paragraphItems[index.ParagraphIndex].RealignRows();



                    //调整后续的
					if(rowSplittedCharItems.Count > 0)
					{
                        //打印后续的字符结果
						_paragraphItems[index.ParagraphIndex].Paste(index, rowSplittedCharItems.ToArray(),0,rowSplittedCharItems.Count);
						index.SubIndex += rowSplittedCharItems.Count;
						_urInvalidateRange.EndIndex = index;
						rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
					}
                    //定位位置
					_ciCurrent = index.Copy();
					// A paragraph height change also adds _rtClip to the region.
					if(_bParagraphHeightChanged)
					{
						rgn.Union(_rtClip);
					}

					RealignParagraphs();

					// After RealignParagraphs the range reaches the last character, which includes
					// text pushed down by the new rows.
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

					_updatingMode = UpdatingMode.Range;
					_urSelectedRange.EndIndex = index.Copy();

 
					Invalidate(rgn);
                    //进行绘制
				}
				else
				{//此处处理段落元素

					//创建新的段落列表
					List<ParagraphItem> newParagraphs = new List<ParagraphItem>();
					ParagraphItem newParagraph = new ParagraphItem(this,_ptTopLeft);
					RowItem row = newParagraph.GetRow(0);
					newParagraphs.Add(newParagraph);

					List<CharItem> rowUnionCharItems = new List<CharItem>();
					int i, nIndex, n;
					for(i = 0;i < str.Length;++i)
					{
						char ch = str[i];
						if(ch == '\r')
						{
                            //新建一行
							row = new RowItem(newParagraph,_ptTopLeft,GetFont(nFontIndex));
							newParagraph.AddRowItem(row);
						}
						else if(ch == '\n')
						{

							//add new row 新建一行
							newParagraph = new ParagraphItem(this,_ptTopLeft);
							row = newParagraph.GetRow(0);
							newParagraphs.Add(newParagraph);
						}
						else
						{
							nIndex = str.IndexOfAny(new char[] { '\r', '\n' }, i);
							if(nIndex == -1)
							{
								nIndex = str.IndexOf('\n',i);				
							}
							if(nIndex == -1)
							{
								nIndex = str.Length;				
							}
							int nNewIndex = i;
							for(n = nNewIndex;n < nIndex;++n)
							{
								ch = str[n];
								if(char.IsControl(ch))
									continue;						
								CharItem ci = new CharItem(ch,nFontIndex);
								rowUnionCharItems.Add(ci);
							}

							row.Paste(-1,rowUnionCharItems.ToArray(),0,rowUnionCharItems.Count);
							i = nIndex - 1;
							rowUnionCharItems.Clear();
							rowUnionCharItems.TrimExcess();
						}
					}
					// Caret target: the last character of the last built paragraph, moved down by
					// the number of extra paragraphs. After the merges it sits just before the old
					// tail.
					_ciCurrent = index.Copy();
					_ciCurrent.ParagraphIndex += newParagraphs.Count - 1;
					_ciCurrent.RowIndex = newParagraphs[newParagraphs.Count - 1].RowCount - 1;
					_ciCurrent.SubIndex = newParagraphs[newParagraphs.Count - 1].GetRowLength(_ciCurrent.RowIndex) - 1;

					_urInvalidateRange.StartIndex = index;
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					// Taken before the split, this region covers where the text from index onward
					// was drawn before the paste.
					Region rgn = GetUpdateRangeRgn(_urInvalidateRange);
					// Unlike PasteStringSilent, the paragraph is split only when index is not
					// already at its end.
					if(!IsEndOfParagraph(index))
					{
						newParagraph = _paragraphItems[index.ParagraphIndex].Split(index);					
						_paragraphItems.Insert(index.ParagraphIndex + 1,newParagraph);
					}
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

					_paragraphItems.InsertRange(index.ParagraphIndex + 1,newParagraphs);

					UnionParagraphs(index.ParagraphIndex,2);
					// _rtClip is added after each merge.
					rgn.Union(_rtClip);
					UnionParagraphs(index.ParagraphIndex + newParagraphs.Count - 1,2);
					rgn.Union(_rtClip);
					_urInvalidateRange.EndIndex = GetLastCharIndex();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
					for(i = 1;i < newParagraphs.Count - 1;++i)
					{
						_paragraphItems[index.ParagraphIndex + i].RealignRows();
					}

					RealignParagraphs();
					rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
					
					_updatingMode = UpdatingMode.Range;
					_urSelectedRange.EndIndex = _ciCurrent.Copy();
					Invalidate(rgn);
				}
				HideCaret();
			}
		}
        
		//判断字符串的长度是否超过纸张宽度
		/// <summary>
		/// 优化函数
		/// </summary>
		public void PasteStringForExcel(string str,bool bInvalidate)
		{
            //进行同步操作
			lock(this)
			{
				// Pastes at the cursor using the font found there. With _bAutoTruncation off, the
				// paste is first tried on a copy to measure the result. A width over 389 then
				// throws for either language version before this object changes. Otherwise it
				// pastes silently or visibly and re-positions the box.
				int nFontIndex = GetFontIndex(_ciCurrent);
				if(!_bAutoTruncation)
				{
					//clone a object
					CharIndex ciPaste = _ciCurrent.Copy();
                    //复制一个GText对象
					GText gtOther = (GText)(Copy());
					//it's for temporary object,to calculate the whole size一在临时对象上进行粘贴操作
					gtOther.PasteStringSilent(nFontIndex,ciPaste,str);
                    //进行粘贴后的宽度判断
					if(gtOther.Width > 389)
					{
						// Both paths of this check end in an exception for a width over 389, and
						// the message includes the page's valid height.
						if(RowItem.selectauto[RowItem.currentpage] == 1)
						{
							if(_sfPageValidSize.Width > 389 || (gtOther.Width) > 389)
							{
                                //进行弹出框判断
                                if (_ldLanguage == LanguageDef.ChineseVersion)
                                {
                                    throw new Exception("无法导入！内容长度超过100毫米或者宽度超过"+(int)_sfPageValidSize.Height+"毫米");
                                }
						        else if(_ldLanguage == LanguageDef.EnglishVersion)
                                {
                                    throw new Exception("Import failure, Segment length exceeds limit!");
                                }
								
							}
							else
							{
								if(gtOther.Width < 389)
									RowItem.adddelegate(gtOther.Width);
								else
								{
                                    RowItem.adddelegate(1000);
                                    //弹出警告语
                                     if (_ldLanguage == LanguageDef.ChineseVersion)
                                     {
                                         throw new Exception("无法导入！内容长度超过100毫米或者宽度超过" + (int)_sfPageValidSize.Height + "毫米");
                                     }
                                     else if (_ldLanguage == LanguageDef.EnglishVersion)
                                     {
                                         throw new Exception("Import failure, Segment length exceeds limit!");
                                     }
										
								}
							}
						}
						else
						{

                         //弹出警告语
                            
                             if (_ldLanguage == LanguageDef.ChineseVersion)
                             {
                                 throw new Exception("无法导入！内容长度超过100毫米或者宽度超过" + (int)_sfPageValidSize.Height + "毫米");
                             }
                             else if (_ldLanguage == LanguageDef.EnglishVersion)
                             {
                                 throw new Exception("Import failure, Segment length exceeds limit!");
                             }
						}

					}
					

					//dispose resource
					gtOther.Dispose();
					// The probe copy is disposed and a collection forced before the real paste.
					gtOther = null;
					GC.Collect();

				}
				// The range returned by PasteStringSilent is not used here.
				if(!bInvalidate)
				{
					//invalidate data
					PasteStringSilent(nFontIndex,_ciCurrent,str);
				}
				else
				{
					//invalidate view
					try
					{
						// Errors from the visible paste are shown in a message box and end the
						// method before re-positioning and InvalidatePage.
						PasteString(nFontIndex,_ciCurrent,str);
					}
					catch(Exception ex)
					{
						MessageBox.Show(ex.Message);
						return;
					}
				}
                //对编辑框进行调整

				if(_ntextalign== TextAlign.Center)
				{
					// Re-centres on both axes after the paste, with the double-line offsets
					// computed as in AddChar.
					if(isDline)
					{
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
					}
					EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),
						(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
				}
				else if(_ntextalign == TextAlign.Left)
				{
					// Left alignment keeps x and only re-centres vertically.
					if(isDline)
					{
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
					}
					EndDrag(0,(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
				}
				InvalidatePage();
			}
		}
      
		//判断字符串的长度是否超过纸张宽度
		public void PasteString(string str,bool bInvalidate)
		{
			// Same flow as PasteStringForExcel, except that the probe width is first compared with
			// the page's valid width rather than 389.
			lock(this)
			{
				int nFontIndex = GetFontIndex(_ciCurrent);
				if(!_bAutoTruncation)
				{
					//clone a object
					CharIndex ciPaste = _ciCurrent.Copy();
					GText gtOther = (GText)(Copy());
					//it's for temporary object,to calculate the whole size
					gtOther.PasteStringSilent(nFontIndex,ciPaste,str);
					// Example with auto-select on: valid width 300 and probe width 350 pass both
					// 389 checks, so adddelegate(350) is called and the paste proceeds. A probe
					// width of exactly 389 calls adddelegate(1000) and then throws.
					if(gtOther.Width > _sfPageValidSize.Width)
					{
						if(RowItem.selectauto[RowItem.currentpage] == 1)
						{
							if(_sfPageValidSize.Width > 389 || (gtOther.Width) > 389)
							{
                                // If Language is neither version, none of these throws happen and
                                // the paste proceeds.
                                if (_ldLanguage == LanguageDef.ChineseVersion)
                                {
                                    //弹出窗口的提示语句
                                    throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过"+(int)_sfPageValidSize.Height+"毫米");
                                }
						        else if(_ldLanguage == LanguageDef.EnglishVersion)
                                {
                                    throw new Exception("Unable to paste! Segment length exceeds limit!");
                                }
								
							}
							else
							{
								if(gtOther.Width < 389)
									RowItem.adddelegate(gtOther.Width);
								else
								{
									RowItem.adddelegate(1000);

                                    //弹出窗口的提示语句
                                    if (_ldLanguage == LanguageDef.ChineseVersion)
                                    {
                                        //弹出窗口的提示语句
                                        throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过" + (int)_sfPageValidSize.Height + "毫米");
                                    }
                                    else if (_ldLanguage == LanguageDef.EnglishVersion)
                                    {
                                        throw new Exception("Unable to paste! Segment length exceeds limit!");
                                    }
										
								}
							}
						}
						else
						{
                            // With auto-select off, any width over the page's valid width is
                            // rejected.
                            if (_ldLanguage == LanguageDef.ChineseVersion)
                            {
                                //弹出窗口的提示语句
                                throw new Exception("无法粘贴！内容长度超过100毫米或者宽度超过" + (int)_sfPageValidSize.Height + "毫米");
                            }
                            else if (_ldLanguage == LanguageDef.EnglishVersion)
                            {
                                throw new Exception("Unable to paste! Segment length exceeds limit!");
                            }
						}

					}
					
					//dispose resource
					gtOther.Dispose();
					gtOther = null;
					GC.Collect();
				}
				// The font index read before the probe is reused, so the real paste uses the same
				// font that was measured.
				if(!bInvalidate)
				{
					//invalidate data
					PasteStringSilent(nFontIndex,_ciCurrent,str);
				}
				else
				{
					//invalidate view
					try
					{
						// As in PasteStringForExcel, a failure here is shown and ends the method
						// before alignment.
						PasteString(nFontIndex,_ciCurrent,str);
					}
					catch(Exception ex)
					{
                        //异常给弹出
						MessageBox.Show(ex.Message);
						return;
					}
               
				}

				// Same alignment step as PasteStringForExcel.
				if(_ntextalign == TextAlign.Center)
				{
					if(isDline)
					{
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[0].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[0].Location.X - _ptTopLeft.X));
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - paragraphitem[1].Width) / 2 + 0.5f - _ptTopLeft.X - (paragraphitem[1].Location.X - _ptTopLeft.X));
					}
					EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + (_sfPageValidSize.Width - Width) / 2 + 0.5f - _ptTopLeft.X),
						(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
				}
				else if(_ntextalign == TextAlign.Left)
				{
					if(isDline)
					{
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] =0;
					}
					EndDrag(0,(int)(_pfPageOffset.Y + _sfPageMargin.Height + (_sfPageValidSize.Height - Height) / 2 - _ptTopLeft.Y + 0.5f));
				}
				InvalidatePage();
			}
		}
	}
}
