/*
 * Applies page setup to the editor's pages and to the toolbar controls that show it. The Refresh
 * methods copy a clone of the shared _pgSetup onto a run of page items and restack each page
 * vertically from _ptMargin. They pass each page's offset, margin and valid size to every text
 * item on it, then repaint and call ResetViewScrollRang. RefreshCurrentPageSetup instead works out
 * one page's length from its content when that page is in auto mode. SetDefaultPageSetup and
 * SetPageSetup load setup values into the combo boxes, radio buttons and spinners, detaching
 * handlers or clearing the _Bel and _bInitializing flags while they do.
 */
namespace SP_Editor
{
  using System;
  using System.Drawing;
  using System.Drawing.Printing;
  using System.Collections;
  using System.Windows.Forms;
  using SPDATA;
  using MyGraphics;
  using ElnoRa;
  using PageSetup;
  using PrintSetup;
  using System.Data.OleDb;

  public partial class frmMain : System.Windows.Forms.Form
  {
    /// <summary>
    /// When the current page is 0, the first _nMaxPageCnt pages are updated and the whole panel is
    /// repainted. Otherwise the update runs from the current page to the end of _pageItems,
    /// repainting each page separately.
    /// </summary>
    private void RefreshCurrentBellowPageSetup()
    {
      GPageItem mainPage = null;
      if (_nCurrentPage == 0)
      {
        for (int i = 0; i < _nMaxPageCnt; i++)
        {
          mainPage = (GPageItem)_pageItems[i];
          mainPage.PageSetup = _pgSetup.Clone();
          // Each page sits one margin below the one before it. With _ptMargin (10,10) and a page
          // height of 30, page 2 gets Y = 10 + (10+30)*2 = 90. The height used is this page's own
          // height times its index, so the pages stack evenly when they all share one height.
          mainPage.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + mainPage.Size.Height) * i);
          foreach (GBase g in mainPage.GraphicsItems)
          {
            if (g.ObjectID == ObjectIDs.Text)
            {
              GText text = (GText)g;
              // Text items take the page's X offset plus AppendWidth, not the bare page offset.
              text.PageOffset = new PointF(mainPage.Offset.X + mainPage.AppendWidth, mainPage.Offset.Y);
              text.PageMargin = mainPage.PageMargin;
              text.PageValidSize = mainPage.PageValidSize;
            }
          }


        }
        pnlView.Invalidate();
      }
      else
      {
        for (int i = _nCurrentPage; i < _pageItems.Count; i++)
        {
          mainPage = (GPageItem)_pageItems[i];
          // The region is taken before the new setup is applied, so after the union it covers both
          // the old and the new extent. That also repaints the area a shrunken page no longer
          // covers.
          Region rgn = mainPage.GetPageRgn();
          mainPage.PageSetup = _pgSetup.Clone();
          mainPage.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + mainPage.Size.Height) * i);
          foreach (GBase g in mainPage.GraphicsItems)
          {
            if (g.ObjectID == ObjectIDs.Text)
            {
              GText text = (GText)g;
              text.PageOffset = new PointF(mainPage.Offset.X + mainPage.AppendWidth, mainPage.Offset.Y);
              text.PageMargin = mainPage.PageMargin;
              text.PageValidSize = mainPage.PageValidSize;
            }
          }
          rgn.Union(mainPage.GetPageRgn());
          InvalidateView(rgn);
        }
      }
      // Page offsets may have changed above, so the scroll range is rebuilt after every branch.
      ResetViewScrollRang();
    }
    /// <summary>
    /// selectfirst and selectend are 1-based and inclusive: 2 and 4 update indices 1, 2 and 3. The
    /// offset still uses the absolute index, so a page keeps its place in the stack.
    /// </summary>
    private void RefreshSelectPageSetup(int selectfirst, int selectend)
    {
      GPageItem mainPage = null;
      for (int i = selectfirst - 1; i < selectend; i++)
      {
        mainPage = (GPageItem)_pageItems[i];
        Region rgn = mainPage.GetPageRgn();
        mainPage.PageSetup = _pgSetup.Clone();
        mainPage.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + mainPage.Size.Height) * i);
        foreach (GBase g in mainPage.GraphicsItems)
        {
          if (g.ObjectID == ObjectIDs.Text)
          {
            GText text = (GText)g;
            text.PageOffset = new PointF(mainPage.Offset.X + mainPage.AppendWidth, mainPage.Offset.Y);
            text.PageMargin = mainPage.PageMargin;
            text.PageValidSize = mainPage.PageValidSize;
          }
        }
        rgn.Union(mainPage.GetPageRgn());
        InvalidateView(rgn);

      }
      ResetViewScrollRang();
    }
    /// <summary>
    /// Does the same work as the page-0 branch of RefreshCurrentBellowPageSetup, but always. It
    /// covers _nMaxPageCnt pages rather than _pageItems.Count.
    /// </summary>
    private void RefreshAllPageSetup()
    {
      GPageItem mainPage = null;
      for (int i = 0; i < _nMaxPageCnt; i++)
      {
        mainPage = (GPageItem)_pageItems[i];
        mainPage.PageSetup = _pgSetup.Clone();
        mainPage.Offset = new PointF(_ptMargin.X, _ptMargin.Y + (_ptMargin.Y + mainPage.Size.Height) * i);
        foreach (GBase g in mainPage.GraphicsItems)
        {
          if (g.ObjectID == ObjectIDs.Text)
          {
            GText text = (GText)g;
            text.PageOffset = new PointF(mainPage.Offset.X + mainPage.AppendWidth, mainPage.Offset.Y);
            text.PageMargin = mainPage.PageMargin;
            text.PageValidSize = mainPage.PageValidSize;
          }
        }

      }
      pnlView.Invalidate();
      ResetViewScrollRang();
    }
    /// <summary>
    /// Runs only when RowItem.selectauto marks the current page with 1. It edits a clone of the
    /// page's own setup, not _pgSetup.
    /// </summary>
    private void RefreshCurrentPageSetup()
    {
      if (RowItem.selectauto[_nCurrentPage] == 1)
      {
        // fMinLen is the shared left margin. It is added twice to each computed length.
        float fMinLen = _pgSetup.PageMargin.fLeft;
        GPageItem gPageItem = (GPageItem)_pageItems[_nCurrentPage];
        PageSetupInfo tmpPageSetup = gPageItem.PageSetup.Clone();
        float fLen = _pgSetup.PageSize.Length;
        RectangleF rectExcludeText = GetExcludeTextRect(_nCurrentPage);
        RectangleF rectIncludeText = GetTextRect(_nCurrentPage);
        // The length follows non-text content when that content reaches at least as far right as
        // the text.
        if (rectExcludeText.Right>=rectIncludeText.Right)
        {
          // Worked example: with extent Right minus valid-rect Left = 38 and fMinLen = 3, the
          // length is (38+2)/4 + 6 = 16. Any result above 100 is capped at 100.
          tmpPageSetup.PageSize.Length = Math.Min(100, (rectExcludeText.Right - gPageItem.PageValidRect.Left + 2) / 4 + fMinLen * 2);
        }
        else if (gPageItem.PageValidRect.Left + rectIncludeText.Width <= rectExcludeText.Right)
        {
          // This branch is taken when the text, placed from the valid-rect left edge, would still
          // end inside the non-text extent.
          tmpPageSetup.PageSize.Length = Math.Min(100, (rectExcludeText.Right - gPageItem.PageValidRect.Left + 2) / 4 + fMinLen * 2);
        }
        else
        {
          // Otherwise the text width alone sets the length.
          tmpPageSetup.PageSize.Length = Math.Min(100, (rectIncludeText.Width + 2) / 4 + fMinLen * 2);
        }

        // A page whose text and non-text rectangles are both zero-wide gets a length of at least
        // autolen.
        if (rectExcludeText.Width == 0 && rectIncludeText.Width == 0)
        {
          if (RowItem.selectauto[_nCurrentPage] == 1)
            tmpPageSetup.PageSize.Length = Math.Max(tmpPageSetup.PageSize.Length, autolen);
          else
            tmpPageSetup.PageSize.Length = Math.Max(tmpPageSetup.PageSize.Length, 20);
        }
        if (tmpPageSetup.PageSize.Length == fLen)
        {
          gPageItem.PageSetup = tmpPageSetup.Clone();
        }
        // A clone is assigned, so the page does not share its setup object with tmpPageSetup.
        gPageItem.PageSetup = tmpPageSetup.Clone();
        foreach (GBase g in gPageItem.GraphicsItems)
        {
          if (g.ObjectID == ObjectIDs.Text)
          {
            GText text = (GText)g;
            text.PageMargin = gPageItem.PageMargin;
            // Here the text offset comes from PageRect.Location, while the other methods build it
            // from Offset plus AppendWidth.
            text.PageOffset = gPageItem.PageRect.Location;
            text.PageValidSize = gPageItem.PageValidSize;
            if (text.textalign == TextAlign.Middle)
            {
              if (text.isDline)
              {
                text.doublelineOffsetWidth[0] = 0;
                text.doublelineOffsetWidth[1] = 0;
              }
              // The drag delta is the centred X minus the current X. With Offset.X 10, AppendWidth
              // 0, page width 100, text width 40 and Position.X 20, the delta is 10 + 30 - 20 =
              // 20. The cast truncates any fraction.
              text.EndDrag((int)(gPageItem.Offset.X + gPageItem.AppendWidth + (gPageItem.PageSize.Width - text.Width) / 2 - text.Position.X), 0);
            }
            else if (text.textalign == TextAlign.Left)
            {
              if (text.isDline)
              {
                text.doublelineOffsetWidth[0] = 0;
                text.doublelineOffsetWidth[1] = 0;
              }
              // Left-aligned text is reset with zero deltas once its double-line offsets are
              // cleared.
              text.EndDrag(0, 0);
            }
          }
        }
        pnlView.Invalidate();
        SetFocus2View();
        if (_curGText != null)
        {
          _curGText.ReFocus();
        }
        // Repaint, focus and refocusing of the current text happen before SetCurrentPage
        // re-applies the current page.
        SetCurrentPage(_nCurrentPage);
      }
    }
    /// <summary>
    /// Forces the material type to BMN_PAPER_NI_RBN and rebuilds the width and length controls from
    /// _pgSetup. Each handler is detached before the control is set in code and attached again
    /// afterwards, so these changes do not run the handlers.
    /// </summary>
    private void SetDefaultPageSetup()
    {
      // 页设置
      cmbFormat.SelectedIndexChanged -= new System.EventHandler(cmbFormat_SelectedIndexChanged);
      _pgSetup.MaterialType = MaterialTypes.BMN_PAPER_NI_RBN;
      cmbFormat.SelectedIndex = (int)_pgSetup.MaterialType;
      cmbFormat.SelectedIndexChanged += new System.EventHandler(cmbFormat_SelectedIndexChanged);
      cmbWidth.SelectedIndexChanged -= new System.EventHandler(cmbWidth_SelectedIndexChanged);
      cmbWidth.Items.Clear();
      // The branch depends on the combo index just set from the material-type enum.
      if (cmbFormat.SelectedIndex == 0)// BMN_PAPER_PI_RBN
      {
        cmbWidth.Enabled = true;
        cmbWidth.Items.AddRange(new object[] {
                        " 6 mm",
            " 9 mm",
            "12 mm"});
        tsbToolsDLText.Enabled = true;
        // Widths map 6 to index 0 and 9 to index 1; any other width gives index 2.
        cmbWidth.SelectedIndex = _pgSetup.PageSize.Width == 6.0f ? 0 : _pgSetup.PageSize.Width == 9 ? 1 : 2;
        // Top and bottom margins use topbuttomfor12 only for width 12, and pgtopbutton otherwise.
        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = _pgSetup.PageSize.Width == 12 ? topbuttomfor12 : pgtopbutton;
      }
      else if (cmbFormat.SelectedIndex == 1)// BMN_PAPER_NI_RBN
      {
        cmbWidth.Enabled = true;
        cmbWidth.Items.AddRange(new object[] {
                        "Φ 2.0",
            "Φ 3.0",
            "Φ 4.0",
            "Φ 6.0"});
        // Widths map 4 to 0, 5 to 1 and 7 to 2; any other width gives index 3.
        cmbWidth.SelectedIndex = _pgSetup.PageSize.Width == 4 ? 0 : _pgSetup.PageSize.Width == 5 ? 1 : _pgSetup.PageSize.Width == 7 ? 2 : 3;
        tsbToolsDLText.Enabled = true;
        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = _pgSetup.PageSize.Width == 12 ? topbuttomfor12 : pgtopbutton;
      }
      else if (cmbFormat.SelectedIndex == 2)
      {
        cmbWidth.Items.AddRange(new object[] {
                        "Φ 6.0"

            });
        cmbWidth.SelectedIndex = cmbWidth.Items.Count - 1;
        cmbWidth.Enabled = false;
        tsbToolsDLText.Enabled = true;
        // Index 2 has a single fixed entry, so the combo is disabled and the width is forced to 9
        // before Init.
        _pgSetup.PageSize.Width = 9f;
        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
        Init(9);
      }
      else
      {
        cmbWidth.Items.AddRange(new object[] {
                        "4.0 mm",
            "4.6 mm",
            "9.0 mm"});
        cmbWidth.SelectedIndex = 0;
        tsbToolsDLText.Enabled = false;
        // Any other index forces width 4 and disables the double-line text tool.
        _pgSetup.PageSize.Width = 4f;
        _pgSetup.PageMargin.fBottom = _pgSetup.PageMargin.fTop = pgtopbutton;
        Init(4);
      }
      cmbWidth.SelectedIndexChanged += new System.EventHandler(cmbWidth_SelectedIndexChanged);
      // 每页长度
      rb_autoselect.CheckedChanged -= new System.EventHandler(rb_autoselect_CheckedChanged);
      rb_select.CheckedChanged -= new System.EventHandler(rb_select_CheckedChanged);
      cb_select.SelectedIndexChanged -= new System.EventHandler(cb_select_SelectedIndexChanged);
      nudLength.ValueChanged -= new System.EventHandler(NumericUpDown_ValueChanged);
      if (_pgSetup.AutoLength)
      {
        rb_autoselect.Checked = true;
        cb_autoselect.Enabled = true;
        cb_select.Enabled = false;
      }
      else
      {
        rb_select.Checked = true;
        cb_autoselect.Enabled = false;
        cb_select.Enabled = true;
      }
      if (rb_select.Checked)
      {
        // The value is raised to at least nudLength.Minimum. NumericUpDown throws
        // ArgumentOutOfRangeException for a value above Maximum.
        nudLength.Value = Convert.ToDecimal(Math.Max(_pgSetup.PageSize.Length, (float)nudLength.Minimum));
        nudLength.Enabled = true;
        // The first and end boxes are enabled only when cb_select is at index 2.
        tbend.Enabled = tbfirst.Enabled = (cb_select.SelectedIndex == 2);
      }
      else
      {
        nudLength.Enabled = false;
      }
      rb_autoselect.CheckedChanged += new System.EventHandler(rb_autoselect_CheckedChanged);
      rb_select.CheckedChanged += new System.EventHandler(rb_select_CheckedChanged);
      cb_select.SelectedIndexChanged += new System.EventHandler(cb_select_SelectedIndexChanged);
      nudLength.ValueChanged += new System.EventHandler(NumericUpDown_ValueChanged);
    }
    /// <summary>
    /// Runs under lock(this) with _bInitializing set for its whole body. Unless DeleteSegument_Bel
    /// is set, it also loads the serial-number controls from the current page's text items. Each
    /// _Bel flag is cleared before a control is set in code and set again afterwards.
    /// </summary>
    private void SetPageSetup(PageSetupInfo psi)
    {
      lock (this)
      {
        // 页设置
        _bInitializing = true;
        cmbFormat.SelectedIndex = (int)psi.MaterialType;
        if(DeleteSegument_Bel==false)
        {
          bool bHasSN = false;
          GPageItem gPageItem = (GPageItem)_pageItems[_nCurrentPage];
          string[] strarray;
          // If no text item on the current page has a serial number, that page's nupcountvalue is
          // reset to 0.
          for (int i = 0; i < gPageItem.GraphicsItems.Count; i++)
          {
                GBase gTmp = (GBase)gPageItem.GraphicsItems[i];
                if (gTmp.ObjectID == ObjectIDs.Text)
                {
                  if (((GText)gTmp).HasSN)
                  {
                    bHasSN = true;
                    break;
                  }
                }
            }
            if (bHasSN == false)
            {
                GText.nupcountvalue[_nCurrentPage] = 0;
            }
            nudLength_Bel = false;
            if (psi.AutoLength)
            {
                rb_autoselect.Checked = true;
            }
            else
            {
                rb_select.Checked = true;
            }
            if (rb_select.Checked)
            {
                nudLength.Value = Convert.ToDecimal(Math.Max(psi.PageSize.Length, (float)nudLength.Minimum));
            }
            nudLength_Bel = true;
            repeatValue_Bel = false;
            // repeat_record and DigitTypeRecord are per-page arrays indexed by the current page.
            repeatValue.Value = Convert.ToDecimal(GText.repeat_record[_nCurrentPage]);
            repeatValue_Bel = true;
            DigitType_Bel = false;
            cb_numtype.SelectedIndex = GText.DigitTypeRecord[_nCurrentPage];
            DigitType_Bel = true;
            strarray = null;
            GPageItem gPageItemtest = (GPageItem)_pageItems[_nCurrentPage];
            // The check below runs once per graphics item, so the last item processed decides the
            // final control state. A non-text item reuses the strings of the text before it.
            // Before any text item is seen, strarray is null and the reset branch runs.
            for (int i = 0; i < gPageItemtest.GraphicsItems.Count; i++)
            {
                GBase gTmp = (GBase)gPageItemtest.GraphicsItems[i];
                if (gTmp.ObjectID == ObjectIDs.Text)
                {
                    GText gText = (GText)gTmp;
                    // A fresh array is built for each text item, with one slot per serial-number
                    // range. Appending to a null slot with += yields just the appended text.
                    strarray = new string[gText._lsSNRange.Count];
                    int nRange = -1;
                    foreach (UpdateRange item in gText._lsSNRange)
                    {
                        nRange++;
                        // 编辑行时所在的列
                        CharItem[] charItems = gText.paragraphitem[item.EndParagraphIndex].GetRowCharItems(item.EndRowIndex);
                        // A range is read only if the row holds a character at EndSubIndex.
                        if (charItems.Length >= item.EndSubIndex + 1)
                        {
                            // 获取更新序号所在的起始位置
                            for (int j = Math.Min(item.StartSubIndex + 1, item.EndSubIndex); j <= item.EndSubIndex; j++)
                            {
                                // With exactly two ranges, as in double-line text, each range's
                                // characters go to its own slot, in range order. Otherwise
                                // everything is appended to slot 0.
                                if (strarray.Length == 2)
                                {
                                    strarray[nRange] += charItems[j].Data.ToString();
                                }
                                else
                                  strarray[0] += charItems[j].Data.ToString();
                            }
                        }
                    }
                }
                if (strarray != null && strarray.Length > 0)
                {
                    int length = strarray.Length;
                    // Only the last filled slot decides between letter and digit serial
                    // numbers.
                    int total = length == 2 ? length - 1 : 0;
                    //字母及数字序号的运算
                    if (IsLetter(strarray[total]))
                    {
                        rb_letter.Checked = true;
                        NupCount_Value.Enabled = false;
                        cb_numtype.Enabled = false;
                        cb_letter.Enabled = true;
                        letter_Bel = false;
                        // The letter index is the found position plus the page's nupcountvalue
                        // minus 1. A position of 2 with nupcountvalue 1 gives index 2.
                        cb_letter.SelectedIndex = cb_letter.FindString(strarray[total], 0) + GText.nupcountvalue[_nCurrentPage] - 1;
                        letter_value = cb_letter.SelectedIndex;
                        letter_Bel = true;
                        nupcountvalue_Bel = false;
                        NupCount_Value.Value = 0;
                        nupcountvalue_value = 0;
                        nupcountvalue_Bel = true;
                    }
                    else if (IsFloat(strarray[total]))
                    {
                        rb_digit.Checked = true;
                        NupCount_Value.Enabled = true;
                        cb_numtype.Enabled = true;
                        cb_letter.Enabled = false;
                        nupcountvalue_Bel = false;
                        // The count is nupcountvalue plus the trimmed number minus 1. With
                        // nupcountvalue 1 and " 7", the count is 7.
                        NupCount_Value.Value = GText.nupcountvalue[_nCurrentPage] + Convert.ToInt32((strarray[total]).Trim()) - 1;
                        nupcountvalue_value = (int)NupCount_Value.Value;
                        nupcountvalue_Bel = true;
                        letter_Bel = false;
                        cb_letter.SelectedIndex = 0;
                        letter_value = 0;
                        letter_Bel = true;
                    }
                }
                else
                {
                    nupcountvalue_Bel = false;
                    NupCount_Value.Value = 0;
                    nupcountvalue_value = 0;
                    nupcountvalue_Bel = true;
                    letter_Bel = false;
                    cb_letter.SelectedIndex = 0;
                    letter_value = 0;
                    letter_Bel = true;
                }
            }
        }
        // The width index changes only when it differs from the target, and only then is
        // tsbToolsDLText touched. A matching index leaves the tool's enabled state as it was.
        if (psi.MaterialType == MaterialTypes.BMN_PAPER_PI_RBN)
        {
          if (psi.PageSize.Width == 6)
          {
            if (cmbWidth.SelectedIndex != 0)
            {
              cmbWidth.SelectedIndex = 0;
              tsbToolsDLText.Enabled = true;
            }
          }
          else if (psi.PageSize.Width == 9)
          {
            if (cmbWidth.SelectedIndex != 1)
            {
              cmbWidth.SelectedIndex = 1;
              tsbToolsDLText.Enabled = true;
            }
          }
          else
          {
            if (cmbWidth.SelectedIndex != 2)
            {
              cmbWidth.SelectedIndex = 2;
              tsbToolsDLText.Enabled = true;
            }
          }
        }
        else if (psi.MaterialType == MaterialTypes.BMN_PAPER_NI_RBN)
        {
          // For this material, widths 4 and 5 disable the double-line tool and the other widths
          // enable it. SetDefaultPageSetup enables it for every width here.
          if (psi.PageSize.Width == 4)
          {
            if (cmbWidth.SelectedIndex != 0)
            {
              cmbWidth.SelectedIndex = 0;
              tsbToolsDLText.Enabled = false;
            }
          }
          else if (psi.PageSize.Width == 5)
          {
            if (cmbWidth.SelectedIndex != 1)
            {
              cmbWidth.SelectedIndex = 1;
              tsbToolsDLText.Enabled = false;
            }
          }
          else if (psi.PageSize.Width == 7)
          {
            if (cmbWidth.SelectedIndex != 2)
            {
              cmbWidth.SelectedIndex = 2;
              tsbToolsDLText.Enabled = true;
            }
          }
          else
          {
            if (cmbWidth.SelectedIndex != 3)
            {
              cmbWidth.SelectedIndex = 3;
              tsbToolsDLText.Enabled = true;
            }
          }
        }

        // The plain text tool always ends up selected before _bInitializing is cleared.
        tsbToolsDLText.Checked = false;
        tsbToolsText.Checked = true;
        _bInitializing = false;
      }
    }

  }

}
