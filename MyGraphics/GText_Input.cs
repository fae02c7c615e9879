/*
 * Turns keyboard input into edits of a GText text object. OnChar handles typed characters and the
 * control codes Backspace, Return, Ctrl+C, Ctrl+V and Ctrl+X; OnCmdKeyDown handles Delete and the
 * caret keys, and passes Delete with a selection back to OnChar as Backspace. Most edits follow
 * one path: clear the redo list, fill a JobRecord with the caret index and any removed characters,
 * change the paragraphs, collect a Region to repaint, move the caret, re-place the object with
 * EndDrag, then push the record onto the undo list. Paste and typing over a selection first try
 * the edit on a Copy() clone, so a refused edit can stop before the live text changes. The methods
 * share the caret _ciCurrent, the selection _urSelectedRange, the repaint range
 * _urInvalidateRange, _updatingMode, the undo and redo lists, and the per-page arrays on RowItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SP_Editor;

namespace MyGraphics {
   public partial class GText : GBase {
      /// <summary>
      /// nChar is the character or control code. alist and alist1 are read only by Ctrl+V: when
      /// both are non-null, they are paired by index as font and character item, and alist1 must
      /// hold at least alist.Count entries.
      /// </summary>
      public void OnChar(uint nChar, ArrayList alist1, ArrayList alist) {
         char ch = (char)nChar;

         // Control codes are edit commands. Any other character is inserted as typed text in the
         // final else branch.
         if (char.IsControl(ch)) {
            // OnCmdKeyDown also calls this branch, passing null lists, when Delete is pressed with
            // a selection.
            if (nChar == 0x08) // backspace
            {
               // A new edit makes the redo history unusable, so it is dropped before the text
               // changes.
               _lsJobRecordRedo.Clear();

               // With no selection, Backspace removes the character before the caret or joins the
               // caret's row to the one before it.
               if (_urSelectedRange.IsEmpty()) {
                  JobRecord jr = new JobRecord();

                  // SubIndex -1 marks the caret before the first character of its row (Home sets
                  // it this way). The record then stores no character data.
                  if (_ciCurrent.SubIndex == -1) {
                     jr.JobType = JobRecordTypes.UnionParagraphs;
                  } else {
                     jr.JobType = JobRecordTypes.BackSpace;
                     // The character is read before it is deleted so that undo can put it back.
                     jr.Data = GetCharItem(_ciCurrent);
                  }

                  // UpdateSN runs on the caret position before the text is changed.
                  UpdateSN(_ciCurrent, false, true);

                  if (_ciCurrent.SubIndex != -1)   // не первый символ параграфа
                  {
                     // The repaint range is collapsed to the caret, and its region is taken now so
                     // it still covers the glyph that is about to be removed.
                     _urInvalidateRange.EndIndex = _ciCurrent;
                     _urInvalidateRange.StartIndex = _ciCurrent;
                     Region rgn = GetUpdateRangeRgn(_urInvalidateRange);
                     // Row mode repaints only the caret's row. It is widened to Range below if the
                     // paragraph's height changed.
                     _updatingMode = UpdatingMode.Row;

                     // запоминаем высоту текста
                     int nHeight = Height;

                     // DeleteChar removes the character at the caret's SubIndex, which is the one
                     // to the caret's left.
                     DeleteChar(_ciCurrent);
                     // The caret steps back past the removed character. For example, a caret after
                     // the third character has SubIndex 2 and becomes 1.
                     _ciCurrent.SubIndex--;

                     // This second region covers the row as laid out after the deletion. Together
                     // with the first region it covers both the old glyphs and the new ones.
                     rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                     // When the paragraph height changes, rows below it shift, so repainting runs
                     // to the last character and includes the whole clip rectangle.
                     if (_bParagraphHeightChanged) {
                        _updatingMode = UpdatingMode.Range;
                        _urInvalidateRange.EndIndex = GetLastCharIndex();
                        rgn.Union(_rtClip);
                     }

                     // A change in total height means the vertical centre also moved, so both axes
                     // are recomputed. Otherwise only the horizontal position is recomputed, with
                     // 0 for Y.
                     if (nHeight != Height) {
                        if (_ntextalign == TextAlign.Center) {
                           // Each double-line offset reduces to the paragraph's centred X minus
                           // its current X, because the _ptTopLeft.X terms cancel out.
                           if (isDline) {
                              //绝对坐标底行
                              doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                                (paragraphitem[0].Location.X - _ptTopLeft.X));
                              //绝对坐标上行
                              doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                                (paragraphitem[1].Location.X - _ptTopLeft.X));
                           }
                           // Centred X is page offset plus margin plus half the spare width, minus
                           // the current left edge. For example, with offset 10, margin 5, valid
                           // width 200, Width 100 and left edge 40: 10+5+50+0.5-40 = 25.5, which
                           // truncates to 25, so the object moves 25 right.
                           EndDrag(
                              (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                              (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                        } else if (_ntextalign == TextAlign.Left) {
                           // Left alignment needs no per-line horizontal shift, so both
                           // double-line offsets are reset.
                           if (isDline) {
                              doublelineOffsetWidth[0] = 0;
                              doublelineOffsetWidth[1] = 0;
                           }
                           // X is 0 because a left-aligned object keeps its horizontal place; only
                           // the vertical centre is applied.
                           EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                        }
                     } else {
                        if (_ntextalign == TextAlign.Center) {
                           if (isDline) {
                              //绝对坐标底行
                              doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                                (paragraphitem[0].Location.X - _ptTopLeft.X));
                              //绝对坐标上行
                              doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                                (paragraphitem[1].Location.X - _ptTopLeft.X));
                           }
                           // The height is unchanged, so the vertical move is 0 and only
                           // horizontal centring is applied.
                           EndDrag((int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X), 0);
                        } else if (_ntextalign == TextAlign.Left) {
                           if (isDline) {
                              doublelineOffsetWidth[0] = 0;
                              doublelineOffsetWidth[1] = 0;
                           }
                           EndDrag(0, 0);
                        }
                     }

                     // GetRgn adds the object's bounds after the move, so the area it now covers
                     // is repainted along with the old one.
                     rgn.Union(GetRgn());
                     Invalidate(rgn);
                     // The caret is placed after EndDrag because its screen position depends on
                     // where the object now sits.
                     SetCaret(_ciCurrent);
                  } else   // первый символ параграфа
                  {
                     // At the very start of the text there is nothing to delete. The method
                     // returns without an undo record and without the undo/redo callback.
                     if (_ciCurrent.RowIndex == 0 && _ciCurrent.ParagraphIndex == 0) {
                        return;
                     } else if (_ciCurrent.ParagraphIndex != 0 && _ciCurrent.RowIndex == 0) {
                        CharIndex ci1 = new CharIndex(_ciCurrent.ParagraphIndex - 1, 0, 0);
                        ci1.RowIndex = _paragraphItems[ci1.ParagraphIndex].RowCount - 1;
                        // The caret goes after the last character of the previous paragraph's last
                        // row. For example, a last row of 5 characters gives SubIndex 4.
                        ci1.SubIndex = _paragraphItems[ci1.ParagraphIndex].GetRowLength(ci1.RowIndex) - 1;

                        _ciCurrent = ci1;
                        SetCaret(_ciCurrent);

                        return;
                     }

                     // The remaining case is the caret at the start of a row after the first in
                     // its paragraph. That row's characters are moved to the position before the
                     // caret.
                     CharIndex ci = GetPreviousCharIndex(_ciCurrent);

                     // The repaint region is taken before the merge and runs from the merge point
                     // to the end of the text, since every later row may reflow.
                     _urInvalidateRange.StartIndex = ci;
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     Region rgn = GetUpdateRangeRgn(_urInvalidateRange);

                     ParagraphItem parItem = _paragraphItems[_ciCurrent.ParagraphIndex];
                     // All characters of the caret's row are pasted at ci, and then the
                     // now-duplicate row is removed and the paragraph's rows realigned.
                     parItem.Paste(
                        ci,
                        parItem.GetRowCharItems(_ciCurrent.RowIndex),
                        0,
                        parItem.GetRowLength(_ciCurrent.RowIndex));
                     parItem.RemoveRowItem(_ciCurrent.RowIndex);
                     parItem.RealignRows();

                     // Paragraphs from the merged one onward are realigned, because this
                     // paragraph's height may have changed.
                     RealignParagraphs(ci.ParagraphIndex);

                     _ciCurrent = ci;
                     SetCaret(_ciCurrent);

                     // The end index is fetched again because the merge can move the last
                     // character. The union then adds the area the reflowed text now covers.
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     _updatingMode = UpdatingMode.Range;
                     rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));

                     Invalidate(rgn);
                  }

                  // The record keeps the caret as it is after the edit, not where Backspace was
                  // pressed.
                  jr.Index = _ciCurrent.Copy();
                  _lsJobRecordUndo.Add(jr);
               } else   // удаляем выделенный диапазон
               {
                  // With a selection, Backspace deletes the whole range as one DeleteRange undo
                  // step.
                  UpdateSN(_urSelectedRange);

                  JobRecord jr = new JobRecord();
                  jr.JobType = JobRecordTypes.DeleteRange;
                  jr.Range = _urSelectedRange.Copy();
                  // The selected characters are captured before DeleteRange so undo can restore
                  // them.
                  jr.RangeData = GetSelectedCharItems(_urSelectedRange);

                  // The row count is taken before the deletion so the check further down can tell
                  // whether a second row or paragraph vanished.
                  int nRowCount = RowCount;

                  // The region is taken before deletion, while the selection still describes the
                  // text on screen.
                  Region rgn = GetUpdateRangeRgn(_urSelectedRange);
                  DeleteRange(_urSelectedRange);

                  // Sorted puts the earlier end first, whichever way the selection was dragged, so
                  // the caret lands at the start of the removed text.
                  _urInvalidateRange = _urSelectedRange.Sorted();
                  _urSelectedRange.Clear();

                  _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                  _updatingMode = UpdatingMode.Range;

                  // When paragraphs were joined or a paragraph changed height, text after the
                  // deletion moved. The repaint range is therefore widened to the last character
                  // and the clip rectangle is added.
                  if (_bParagraphsUnited) {
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     rgn.Union(_rtClip);
                  }

                  if (_bParagraphHeightChanged) {
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                     rgn.Union(_rtClip);
                  }

                  Invalidate(rgn);
                  SetCaret(_ciCurrent);

                  // If the deletion took the row count from 2 to 1, an empty paragraph is appended
                  // directly below the first one, at its height and in the font at the end of the
                  // repaint range. Data = 2 marks this in the undo record.
                  if (nRowCount == 2 && RowCount == 1)   // удалена вторая строка (параграф)
                  {
                     jr.Data = 2;
                     Point pt = _ptTopLeft;
                     pt.Y += _paragraphItems[0].Height;
                     ParagraphItem parItem = new ParagraphItem(
                        this,
                        pt,
                        GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                     _paragraphItems.Add(parItem);
                  }

                  jr.Index = _ciCurrent.Copy();
                  _lsJobRecordUndo.Add(jr);

                  #region 自动收缩
                  // Auto-truncation runs after the deletion and before re-centring, so centring
                  // uses the final size.
                  if (_bAutoTruncation) {
                     AutoTruncation();
                  }
                  #endregion

                  // 定位垂直文本
                  if (_ntextalign == TextAlign.Center) {
                     // The same placement used after a single-character Backspace, here always
                     // applied on both axes.
                     if (isDline) {
                        //绝对坐标底行
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                          (paragraphitem[0].Location.X - _ptTopLeft.X));
                        //绝对坐标上行
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                          (paragraphitem[1].Location.X - _ptTopLeft.X));
                     }
                     EndDrag(
                        (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                  } else if (_ntextalign == TextAlign.Left) {
                     if (isDline) {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                     }
                     EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                  }

                  // The whole page is repainted, because EndDrag may have moved the object
                  // anywhere on it.
                  InvalidatePage();
               }

               // Without HasSN and with Conl_nupcount set, the current page's entry in
               // nupcountvalue is reset to 0.
               if (!HasSN && Conl_nupcount) {
                  nupcountvalue[RowItem.currentpage] = 0;
               }

               // A clone is measured so that FindRim can work on it without touching the live
               // object.
               GText g = (GText)Copy(); // 把克隆的指针给g

               FindRim(g);
               // When both the page's valid width and the clone's width exceed 13, and the current
               // page's selectauto is 1, the clone's width is sent out. A clone of width 0 sends
               // 2000 instead.
               if (_sfPageValidSize.Width > 13f && g.Width > 13) {
                  if (RowItem.selectauto[RowItem.currentpage] == 1) {
                     // 只需将宽度信息向外传送即可。
                     RowItem.adddelegate.Invoke(g.Width);
                  }
               } else if (g.Width == 0 && RowItem.selectauto[RowItem.currentpage] == 1) {
                  RowItem.adddelegate.Invoke(2000);
               }
               // The clone is disposed, and a collection is forced, right after it has been
               // measured.
               g.Dispose(); g = null; GC.Collect();

               // Vertical text repaints the page a second time after all the above.
               if (VerticalText) {
                  InvalidatePage();
               }
            } else if (nChar == 0x0D)  // return
            {
               // 当前版本不删段（空行）
               if (_paragraphItems.Count == 1) {
                  // Return adds no paragraph or line break. With only one paragraph it does
                  // nothing.
                  return;
               }
               // If the caret is already in paragraph 1, Return does nothing.
               if (_ciCurrent.ParagraphIndex == 1) {
                  return;
               }
               // Otherwise the caret jumps to the end of the first row of paragraph 1. For
               // example, a row of 4 characters gives SubIndex 3.
               _ciCurrent.ParagraphIndex = 1;
               _ciCurrent.RowIndex = 0;
               _ciCurrent.SubIndex = _paragraphItems[1].GetRowLength(0) - 1;
               SetCaret(_ciCurrent);

               // Moving the caret this way drops any selection, and the object is repainted so the
               // highlight disappears.
               if (!_urSelectedRange.IsEmpty()) {
                  _urSelectedRange.Clear();
                  Invalidate();
               }
            }

            // Ctrl+C copies the selection to the clipboard and changes no text.
            if (nChar == 0x03)  // ctrl+c
            {
               // With nothing selected, the method returns before the undo/redo callback.
               if (_urSelectedRange.IsEmpty()) {
                  return;
               }
               // In a DataObject, as Windows wraps it; Mono's clipboard drops a bare list.
               Clipboard.SetDataObject(new DataObject(GetCopyCharItems(_urSelectedRange)));
            } else if (nChar == 0x16)  // ctrl+v
            {
               // Paste accepts either character items with their fonts, or a plain string.
               ArrayList al = null;
               string str = null;
               // When the caller supplies both lists, they are paired into one list. str is set to
               // "" so that a failed parse falls through to a return rather than a text paste.
               if (alist1 != null && alist != null) {
                  al = new ArrayList();
                  // For example, alist [f0, f1] and alist1 [c0, c1] become [f0, c0, f1, c1], the
                  // font-then-item order the parser below expects.
                  for (int i = 0; i < alist.Count; i++) {
                     al.Add(alist[i]);
                     al.Add(alist1[i]);
                  }
                  str = "";
               } else {
                  // Either clipboard format may be absent, giving null.
                  // Mono gives null for an empty clipboard where Windows gives an empty object.
                  IDataObject data = Clipboard.GetDataObject() ?? new DataObject();
                  // The list and the plain string are both read from the clipboard, and either may
                  // be null.
                  al = (ArrayList)data.GetData(typeof(ArrayList));
                  str = (string)data.GetData("System.String");
               }
               List<CharItem> lsItem = null;
               List<TFont> lsTFont = null;

               // The list is read two entries at a time, a TFont followed by the CharItem it
               // belongs to.
               if (al != null && al.Count > 0) {
                  lsItem = new List<CharItem>();
                  lsTFont = new List<TFont>();

                  try {
                     for (int i = 0; i < al.Count; i++) {
                        // The as casts give null for entries of the wrong type. A null character
                        // item then throws on the FontIndex assignment, and an odd-length list
                        // throws on al[i]; both are caught below.
                        TFont tFont = al[i] as TFont;
                        i++;
                        CharItem charItem = al[i] as CharItem;
                        // The font is added to this object's font table, and the item is
                        // re-pointed at its index there.
                        charItem.FontIndex = AddFont(tFont);
                        lsItem.Add(charItem);
                        lsTFont.Add(tFont);
                     }
                  } catch {
                     // Any failure drops every parsed item, so the paste falls back to the string.
                     lsItem = null;
                  }
               }

               // Character items win over the string. The string is used only when there are no
               // items, and the method returns with nothing recorded when both are missing or
               // empty.
               if (lsItem == null && str == null) {
                  return;
               } else if (lsItem == null && str != null) {
                  if (str == "") {
                     return;
                  }
               } else if (lsItem != null && str == null) {
                  if (lsItem.Count == 0) {
                     return;
                  }
               } else {
                  // With both present, an empty item list falls back to the string.
                  if (lsItem.Count == 0) {
                     lsItem = null;
                  }
                  if (lsItem == null && str == "") {
                     return;
                  }
               }

               // From here on, the paste goes ahead and becomes an undoable Paste step.
               _lsJobRecordRedo.Clear();
               JobRecord jr = new JobRecord();
               jr.JobType = JobRecordTypes.Paste;

               // The row count before any deletion, for the row-collapse check after the paste.
               int nRowCount = RowCount;
               // A selection is replaced: it is deleted first and the new content goes in at its
               // start.
               if (!_urSelectedRange.IsEmpty()) {
                  UpdateSN(_urSelectedRange);

                  #region 自动收缩
                  // Without auto-truncation, the selection is deleted from a clone so the
                  // resulting width can be checked before the live text is touched.
                  if (!_bAutoTruncation) {
                     GText g = (GText)Copy();

                     g.DeleteRange(_urSelectedRange);
                     // CheckVer decides, from the pasted fonts, whether the clone is laid out as
                     // vertical text.
                     if (CheckVer(lsTFont)) {
                        g._bVerticalText = true; g._verticalType = VerticalTextType.Escapement900_0rientation2700;
                     }

                     // If the clone is too wide, selectauto chooses the outcome. If either width
                     // is over 389, the paste is refused with an exception. Under 389, the clone's
                     // width is sent out and the paste continues. At exactly 389, 1000 is sent and
                     // the paste is refused. For example, valid width 300 and clone width 350 send
                     // 350 and continue.
                     if (g.Width > _sfPageValidSize.Width) {
                        if (RowItem.selectauto[RowItem.currentpage] == 1) {
                           if (_sfPageValidSize.Width > 389f || g.Width > 389) {
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           } else if (g.Width < 389) {
                              RowItem.adddelegate.Invoke(g.Width);
                           } else {
                              RowItem.adddelegate.Invoke(1000);
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           }
                        } else {
                           if (_ldLanguage == LanguageDef.zh_CHN) {
                              throw (new Exception("无法粘贴！内容超长！"));
                           } else if (_ldLanguage == LanguageDef.en_GB) {
                              throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                           }
                        }
                     } else if (HasSN) {
                        RowItem.adddelegate.Invoke(g.Width);
                     }
                     // The trial clone is disposed before the live deletion starts.
                     g.Dispose(); g = null; GC.Collect();
                  }
                  #endregion

                  jr.Range = _urSelectedRange.Copy();
                  // The selected characters are captured before DeleteRange so undo can restore
                  // the selection.
                  jr.RangeData = GetSelectedCharItems(_urSelectedRange);
                  Region rgn = GetUpdateRangeRgn(_urSelectedRange);
                  // From this point on, the live selection is gone.
                  DeleteRange(_urSelectedRange);
                  // Until the paste completes, the delete is kept as its own undo step so the
                  // selection can be restored if the paste is refused.
                  jr.JobType = JobRecordTypes.DeleteRange;
                  // The record points at the start of the removed range.
                  jr.Index = _urSelectedRange.Sorted().StartIndex.Copy();
                  _lsJobRecordUndo.Add(jr);

                  // As with Backspace on a selection, the caret moves to the start of the sorted
                  // range. The flags below widen the repaint when paragraphs joined or changed
                  // height.
                  _urInvalidateRange = _urSelectedRange.Sorted();
                  _urSelectedRange.Clear();

                  _ciCurrent = _urInvalidateRange.StartIndex.Copy();
                  _updatingMode = UpdatingMode.Range;

                  if (_bParagraphsUnited) {
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     rgn.Union(_rtClip);
                  }

                  if (_bParagraphHeightChanged) {
                     _urInvalidateRange.EndIndex = GetLastCharIndex();
                     rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                     rgn.Union(_rtClip);
                  }

                  // The whole object is repainted here.
                  Invalidate();
               } else {
                  // With no selection, UpdateSN runs on the caret before inserting.
                  UpdateSN(_ciCurrent, true, true);
               }

               // The caret before the paste is where the pasted content begins.
               jr.Index = _ciCurrent.Copy();

               if (lsItem == null) {
                  // Line breaks are removed so the string goes into the current row. For example,
                  // "ab\r\ncd" is pasted as "abcd".
                  str = str.Replace("\n", "");
                  str = str.Replace("\r", "");

                  #region 自动收缩
                  // Without auto-truncation, the string is pasted into a clone at the caret, in
                  // the font at the caret, to check the width.
                  if (!_bAutoTruncation) {
                     CharIndex ci = _ciCurrent.Copy();
                     GText g = (GText)Copy();
                     if (CheckVer(lsTFont)) {
                        g._bVerticalText = true; g._verticalType = VerticalTextType.Escapement900_0rientation2700;
                     }

                     // The width rules are the same as for the selection trial above.
                     g.PasteString(GetFontIndex(ci), ci, str);
                     // This check runs after any selection was already removed from the live text.
                     // The removed range is held in jr, which is on the undo list as a delete.
                     if (g.Width > _sfPageValidSize.Width) {
                        if (RowItem.selectauto[RowItem.currentpage] == 1) {
                           if (_sfPageValidSize.Width > 389f || g.Width > 389) {
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           } else if (g.Width < 389) {
                              RowItem.adddelegate.Invoke(g.Width);
                           } else {
                              RowItem.adddelegate.Invoke(1000);
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           }
                        } else {
                           if (_ldLanguage == LanguageDef.zh_CHN) {
                              throw (new Exception("无法粘贴！内容超长！"));
                           } else if (_ldLanguage == LanguageDef.en_GB) {
                              throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                           }
                        }
                     } else if (HasSN) {
                        // Text with HasSN sends its width out even when it fits the page.
                        RowItem.adddelegate.Invoke(g.Width);
                     }
                     g.Dispose(); g = null; GC.Collect();
                  }
                  #endregion

                  TFont cf4 = CurrentFont.Copy();
                  try {
                     // The live paste registers its font from RecordFont for the current page. The
                     // width check above used the font at the caret. If this paste fails, a
                     // message is shown and the method returns before the paste is recorded and
                     // before the callbacks.
                     PasteString(AddFont(RecordFont[RowItem.currentpage]), _ciCurrent, str);
                  } catch (Exception exeption) {
                     // The warning title follows the language setting.
                     if (_ldLanguage == LanguageDef.zh_CHN) {
                        MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "警告", MessageBoxButtons.OK);
                     } else if (_ldLanguage == LanguageDef.en_GB) {
                        MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "Error", MessageBoxButtons.OK);
                     }
                     // The early return skips the SN update, the undo record and all callbacks.
                     return;
                  }
               } else {
                  // The loop runs backward so that removing an entry does not shift the ones still
                  // to be checked. For example, in [a, \n, b], b is kept at i=2 and \n is removed
                  // at i=1.
                  for (int i = lsItem.Count - 1; i >= 0; i--) {
                     if (lsItem[i].Data == '\n' || lsItem[i].Data == '\r') {
                        lsItem.RemoveAt(i);
                     }
                  }

                  #region 自动收缩
                  // The items go through the same clone width check as a string paste.
                  if (!_bAutoTruncation) {
                     CharIndex ci = _ciCurrent.Copy();
                     GText g = (GText)Copy();
                     if (CheckVer(lsTFont)) {
                        g._bVerticalText = true; g._verticalType = VerticalTextType.Escapement900_0rientation2700;
                     }

                     // This trial uses the items' own font indexes, as registered by AddFont
                     // above.
                     g.PasteCharItems(ci, lsItem);
                     if (g.Width > _sfPageValidSize.Width) {
                        if (RowItem.selectauto[RowItem.currentpage] == 1) {
                           if (_sfPageValidSize.Width > 389f || g.Width > 389) {
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           } else if (g.Width < 389) {
                              RowItem.adddelegate.Invoke(g.Width);
                           } else {
                              RowItem.adddelegate.Invoke(1000);
                              if (_ldLanguage == LanguageDef.zh_CHN) {
                                 throw (new Exception("无法粘贴！内容超长！"));
                              } else if (_ldLanguage == LanguageDef.en_GB) {
                                 throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                              }
                           }
                        } else {
                           if (_ldLanguage == LanguageDef.zh_CHN) {
                              throw (new Exception("无法粘贴！内容超长！"));
                           } else if (_ldLanguage == LanguageDef.en_GB) {
                              throw (new Exception("Unable to paste! Segment length exceeds limit!"));
                           }
                        }
                     } else if (HasSN) {
                        RowItem.adddelegate.Invoke(g.Width);
                     }
                     g.Dispose(); g = null; GC.Collect();
                  }
                  #endregion

                  // This live paste has no catch here, so any exception it throws goes to the
                  // caller.
                  PasteCharItems(_ciCurrent, lsItem);
               }

               // By now the selection has been cleared by the selection branch or was already
               // empty.
               UpdateSN(_urSelectedRange, true);

               // If the row count dropped from 2 to 1, an empty second paragraph is appended below
               // the first, as for Backspace.
               if (nRowCount == 2 && RowCount == 1) { // удалена вторая строка (параграф)
                  jr.Data = 2;
                  Point pt = _ptTopLeft;
                  pt.Y += _paragraphItems[0].Height;
                  ParagraphItem parItem = new ParagraphItem(
                     this,
                     pt,
                     GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                  _paragraphItems.Add(parItem);
               }

               jr.IndexAddtional = _urSelectedRange.EndIndex.Copy();
               // With a selection, jr is the record already pushed as DeleteRange, so this line
               // turns that same entry into the Paste step. Without a selection, jr is pushed only
               // here.
               jr.JobType = JobRecordTypes.Paste;
               if (jr.Range == null) {
                  _lsJobRecordUndo.Add(jr);
               }

               #region 自动收缩
               // Auto-truncation runs before re-centring so that placement uses the final size.
               if (_bAutoTruncation) {
                  AutoTruncation();
               }
               #endregion

               // Every vertical-type branch and the horizontal branch run the same placement.
               // Centre alignment centres on both axes; left alignment centres only vertically.
               if (VerticalText) {
                  if (VerticalType == VerticalTextType.Escapement0_Orientation0 || VerticalType == VerticalTextType.Escapement900_0rientation2700) {
                     // 定位垂直文本
                     if (_ntextalign == TextAlign.Center) {
                        if (isDline) {
                           //绝对坐标底行
                           doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                             (paragraphitem[0].Location.X - _ptTopLeft.X));
                           //绝对坐标上行
                           doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                             (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag(
                           (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                           (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                     } else if (_ntextalign == TextAlign.Left) {
                        if (isDline) {
                           doublelineOffsetWidth[0] = 0;
                           doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                     }
                  } else {
                     if (_ntextalign == TextAlign.Center) {
                        if (isDline) {
                           //绝对坐标底行
                           doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                             (paragraphitem[0].Location.X - _ptTopLeft.X));
                           //绝对坐标上行
                           doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                             (paragraphitem[1].Location.X - _ptTopLeft.X));
                        }
                        EndDrag(
                           (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                           (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                     } else if (_ntextalign == TextAlign.Left) {
                        if (isDline) {
                           doublelineOffsetWidth[0] = 0;
                           doublelineOffsetWidth[1] = 0;
                        }
                        EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                     }
                  }
               } else {
                  if (_ntextalign == TextAlign.Center) {
                     if (isDline) {
                        //绝对坐标底行
                        doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                          (paragraphitem[0].Location.X - _ptTopLeft.X));
                        //绝对坐标上行
                        doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                          (paragraphitem[1].Location.X - _ptTopLeft.X));
                     }
                     EndDrag(
                        (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                        (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                  } else if (_ntextalign == TextAlign.Left) {
                     if (isDline) {
                        doublelineOffsetWidth[0] = 0;
                        doublelineOffsetWidth[1] = 0;
                     }
                     EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
                  }
               }

               // The page is repainted after the move, and listeners then get the fonts in the
               // (now empty) selection.
               InvalidatePage();

               if (_selectionChangedCallBack != null) {
                  _selectionChangedCallBack(GetFontsInSelection());
               }
            } else if (nChar == 0x18)   // ctrl+x
            {
               // Ctrl+X with nothing selected does nothing and skips the callback.
               if (_urSelectedRange.IsEmpty()) {
                  return;
               }

               _lsJobRecordRedo.Clear();
               UpdateSN(_urSelectedRange);

               // The cut characters go into the Cut record, so undo can restore them.
               List<CharItem> lsCharItem = GetSelectedCharItems(_urSelectedRange);
               JobRecord jr = new JobRecord();
               jr.JobType = JobRecordTypes.Cut;
               jr.Range = _urSelectedRange.Copy();
               jr.RangeData = lsCharItem;

               int nRowCount = RowCount;

               // The clipboard is filled before DeleteRange, while the selection still refers to
               // live text.
               Clipboard.SetDataObject(new DataObject(GetCopyCharItems(_urSelectedRange)));

               Region rgn = GetUpdateRangeRgn(_urSelectedRange);
               // The deletion follows the same steps as Backspace on a selection.
               DeleteRange(_urSelectedRange);

               _urInvalidateRange = _urSelectedRange.Sorted();
               _urSelectedRange.Clear();

               _ciCurrent = _urInvalidateRange.StartIndex.Copy();
               _updatingMode = UpdatingMode.Range;

               if (_bParagraphsUnited) {
                  _urInvalidateRange.EndIndex = GetLastCharIndex();
                  rgn.Union(_rtClip);
               }

               if (_bParagraphHeightChanged) {
                  _urInvalidateRange.EndIndex = GetLastCharIndex();
                  rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                  rgn.Union(_rtClip);
               }

               // The caret is placed and shown at the start of the cut range.
               Invalidate();
               SetCaret(_ciCurrent);
               ShowCaret();

               // If the row count dropped from 2 to 1, an empty second paragraph is appended, and
               // Data = 2 records it.
               if (nRowCount == 2 && RowCount == 1)   // удалена вторая строка (параграф)
               {
                  jr.Data = 2;
                  Point pt = _ptTopLeft;
                  pt.Y += _paragraphItems[0].Height;
                  ParagraphItem parItem = new ParagraphItem(
                     this,
                     pt,
                     GetFont(GetFontIndex(_urInvalidateRange.EndIndex)));
                  _paragraphItems.Add(parItem);
               }

               jr.Index = _ciCurrent.Copy();
               _lsJobRecordUndo.Add(jr);

               // 定位垂直文本
               if (_ntextalign == TextAlign.Center) {
                  if (isDline) {
                     //绝对坐标底行
                     doublelineOffsetWidth[0] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[0].Width) / 2f) + 0.5f - _ptTopLeft.X -
                       (paragraphitem[0].Location.X - _ptTopLeft.X));
                     //绝对坐标上行
                     doublelineOffsetWidth[1] = (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - paragraphitem[1].Width) / 2f) + 0.5f - _ptTopLeft.X -
                       (paragraphitem[1].Location.X - _ptTopLeft.X));
                  }
                  EndDrag(
                     (int)(_pfPageOffset.X + _sfPageMargin.Width + ((_sfPageValidSize.Width - Width) / 2f) + 0.5f - _ptTopLeft.X),
                     (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
               } else if (_ntextalign == TextAlign.Left) {
                  if (isDline) {
                     doublelineOffsetWidth[0] = 0;
                     doublelineOffsetWidth[1] = 0;
                  }
                  EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
               }

               InvalidatePage();
               // Focus is taken back after the clipboard call.
               ReFocus();
            }
         } else {
            // A printable character is typed. With a selection, it replaces the selection as one
            // AddCharWithDelete step.
            JobRecord jr1 = new JobRecord();
            bool rangeDeleted = false;

            if (!_urSelectedRange.IsEmpty()) {
               Region rgn;
               // The delete and insert are first tried on a clone that is given the live object's
               // parent, language, page margin, valid size and font, so it lays out the same way.
               try {
                  GText g = (GText)Copy();

                  g.Parent = _pnlParent;
                  g.Language = Language;
                  g.PageMargin = PageMargin;
                  g.PageValidSize = PageValidSize;
                  g.CurrentFont = CurrentFont;
                  // A copy of the range is passed, so the live selection stays as it is.
                  g.DeleteRange(_urSelectedRange.Copy());
                  g.AddChar(ch);
               } catch (Exception exeption) {
                  _bInvalidateAll = true;
                  if (_ldLanguage == LanguageDef.zh_CHN) {
                     MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "警告", MessageBoxButtons.OK);
                  } else if (_ldLanguage == LanguageDef.en_GB) {
                     MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "Error", MessageBoxButtons.OK);
                  }
                  _tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
                  _fontCallBack(_tfCurrentFont);
                  CheckAddCharRet = true;
                  return;
               }
               // The trial passed, so the live selection is deleted in the same steps as Backspace
               // on a selection.
               rangeDeleted = true;
               _lsJobRecordRedo.Clear();

               jr1.Range = _urSelectedRange.Copy();
               jr1.RangeData = GetSelectedCharItems(_urSelectedRange);

               rgn = GetUpdateRangeRgn(_urSelectedRange);
               DeleteRange(_urSelectedRange);

               _urInvalidateRange = _urSelectedRange.Sorted();
               _urSelectedRange.Clear();

               _ciCurrent = _urInvalidateRange.StartIndex.Copy();
               _updatingMode = UpdatingMode.Range;

               if (_bParagraphsUnited) {
                  _urInvalidateRange.EndIndex = GetLastCharIndex();
                  rgn.Union(_rtClip);
               }

               if (_bParagraphHeightChanged) {
                  _urInvalidateRange.EndIndex = GetLastCharIndex();
                  rgn.Union(GetUpdateRangeRgn(_urInvalidateRange));
                  rgn.Union(_rtClip);
               }

               Invalidate();
               SetCaret(_ciCurrent);
               ShowCaret();
            } else {
               _lsJobRecordRedo.Clear();
            }

            try {
               // The character goes in at the caret. A failure is handled the same way as a failed
               // trial.
               AddChar(ch);
            } catch (Exception exeption) {
               _bInvalidateAll = true;
               if (_ldLanguage == LanguageDef.zh_CHN) {
                  MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "警告", MessageBoxButtons.OK);
               } else if (_ldLanguage == LanguageDef.en_GB) {
                  MessageBox.Show(this._pnlParent.FindForm() as IWin32Window, exeption.Message, "Error", MessageBoxButtons.OK);
               }
               _tfCurrentFont = GetFont(GetFontIndex(_ciCurrent));
               _fontCallBack(_tfCurrentFont);
               CheckAddCharRet = true;
               return;
            }

            // UpdateSN runs on the replaced range, or on the position just before the caret when
            // nothing was selected.
            if (rangeDeleted) {
               UpdateSN(_urSelectedRange);
            } else {
               CharIndex ci = _ciCurrent.Copy();
               ci.SubIndex--;
               UpdateSN(ci, true, true);
            }

            // The record type depends on whether a range was captured above.
            if (jr1.Range == null) {
               jr1.JobType = JobRecordTypes.AddChar;
            } else {
               jr1.JobType = JobRecordTypes.AddCharWithDelete;
            }
            jr1.Index = _ciCurrent.Copy();
            // The record stores the caret index and the character item read there, for undo.
            jr1.Data = GetCharItem(_ciCurrent);

            _lsJobRecordUndo.Add(jr1);
         }

         // Listeners get the new undo and redo counts. Branches that return early never reach
         // this.
         if (_undoRedoCallBack != null) {
            _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
         }
      }

      /// <summary>
      /// Handles a key that is not a character. Delete removes the selection as Backspace does,
      /// or else the character after the caret as one Delete undo step; like Backspace it joins
      /// no paragraphs. The arrow keys, Home and End move the caret: Left and Right by one
      /// position, Up and Down to the same place in the row before or after, Home and End to the
      /// ends of the row. With Shift held they extend the selection from the caret instead.
      /// </summary>
      public void OnCmdKeyDown(uint nChar, uint nRepCnt, uint nFlags) {
         // The lock serialises key handling against other code that locks this object. OnChar
         // called directly does not take it.
         lock (this) {
            Keys key = (Keys)nChar;
            if (key == Keys.Delete) {
               if (!_urSelectedRange.IsEmpty()) {
                  // Delete with a selection reuses the Backspace selection branch, passing no
                  // paste lists.
                  OnChar(0x08, null, null);
                  return;
               }
               // At the end of a paragraph there is nothing to delete, and the call does nothing.
               if (IsEndOfParagraph(_ciCurrent)) {
                  return;
               }
               _lsJobRecordRedo.Clear();
               JobRecord jr = new JobRecord();
               jr.Index = _ciCurrent;
               // RedoDelete removes what follows the caret and records the Delete undo step.
               RedoDelete(jr);
               // Centred text is re-placed by CenterCenter. Left-aligned text resets the
               // double-line offsets and is centred only vertically.
               if (_ntextalign == TextAlign.Center) {
                  CenterCenter();
               } else if (_ntextalign == TextAlign.Left) {
                  if (isDline) {
                     doublelineOffsetWidth[0] = 0;
                     doublelineOffsetWidth[1] = 0;
                  }
                  EndDrag(0, (int)(_pfPageOffset.Y + _sfPageMargin.Height + ((_sfPageValidSize.Height - Height) / 2f) - _ptTopLeft.Y + 0.5f));
               }
               InvalidatePage();
               if (_undoRedoCallBack != null) {
                  _undoRedoCallBack(_lsJobRecordUndo.Count, _lsJobRecordRedo.Count);
               }
               return;
            }

            // The caret keys work on a copy, so _ciCurrent keeps the old position for the Shift
            // anchor below.
            CharIndex ci = _ciCurrent.Copy();
            // The row count of the caret's own paragraph, used by Down to tell whether it is
            // already on the last row.
            int nRowCount = _paragraphItems[ci.ParagraphIndex].RowCount;
            switch (key) {
               case Keys.Left:
                  ci = GetPreviousCharIndex(_ciCurrent);
                  break;
               case Keys.Right:
                  ci = GetNextCharIndex(_ciCurrent);
                  break;
               case Keys.Home:
                  // SubIndex -1 puts the caret before the row's first character.
                  ci.SubIndex = -1;
                  break;
               case Keys.End:
                  // End goes after the row's last character. For example, a row of 5 gives
                  // SubIndex 4.
                  ci.SubIndex = _paragraphItems[ci.ParagraphIndex].GetRowLength(ci.RowIndex) - 1;
                  break;
               case Keys.Up:
                  // Up goes to the previous row, or to the last row of the previous paragraph. On
                  // the first row of the first paragraph it stays put.
                  if (ci.RowIndex > 0) {
                     ci.RowIndex--;
                  } else if (ci.ParagraphIndex > 0) {
                     ci.ParagraphIndex--;
                     ci.RowIndex = _paragraphItems[ci.ParagraphIndex].RowCount - 1;
                  }
                  // The column is clamped to the target row. For example, SubIndex 7 moving into a
                  // row of 4 characters becomes 3.
                  ci.SubIndex = Math.Min(ci.SubIndex, _paragraphItems[ci.ParagraphIndex].GetRowLength(ci.RowIndex) - 1);
                  break;
               case Keys.Down:
                  // Down goes to the next row, or to the first row of the next paragraph. On the
                  // last row it stays put and only the clamp applies.
                  if (ci.RowIndex < nRowCount - 1) {
                     ci.RowIndex++;
                  } else if (ci.ParagraphIndex < _paragraphItems.Count - 1) {
                     ci.ParagraphIndex++;
                     ci.RowIndex = 0;
                  }
                  ci.SubIndex = Math.Min(ci.SubIndex, _paragraphItems[ci.ParagraphIndex].GetRowLength(ci.RowIndex) - 1);
                  break;
               // Any other key is ignored, with no repaint or callback.
               default:
                  return;
            }

            // With Shift held, the old caret becomes the anchor when nothing is selected yet, and
            // the new position becomes the selection end. Without Shift, any selection is dropped.
            if (IsKeyDown(Keys.ShiftKey)) {
               if (_urSelectedRange.IsEmpty()) {
                  _urSelectedRange.StartIndex = _ciCurrent;
               }
               _urSelectedRange.EndIndex = ci;
            } else {
               _urSelectedRange.Clear();
            }
            _ciCurrent = ci;
            // The caret is visible only when there is no selection, since the highlight shows the
            // position instead.
            if (_urSelectedRange.IsEmpty()) {
               ShowCaret(_ciCurrent);
            } else {
               HideCaret();
            }
            // The whole page is repainted and listeners get the fonts in the new selection.
            _updatingMode = UpdatingMode.Range;
            InvalidatePage();
            if (_selectionChangedCallBack != null) {
               _selectionChangedCallBack(GetFontsInSelection());
            }
         }
      }
   }
}
