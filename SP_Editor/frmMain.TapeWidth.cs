/*
 * Handles a new selection in the width combo by re-laying out every page for the new width. When
 * the format combo is at index 1 and the new width index is below 2, it first looks for non-empty
 * two-row text and, if the user declines the warning, puts the old index back. Otherwise
 * InitSomecmbFormatMsg supplies a new width and margin, which are written into each page's setup.
 * Each graphic is then resized or moved so it keeps its gaps to the old valid area's top and
 * bottom edges. Text is resized and re-centred in one of three branches chosen by the setup's page
 * width, and then the view, recorded font sizes and font size combo are refreshed. The
 * _bInitializing flag is raised around every programmatic control change so the handler skips
 * those changes.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using MyGraphics;
using PageSetup;
using PrintSetup;
using FileTypeRegist;
using ElnoRa;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
        /// <summary>
        /// Fires on every selection change, including ones made in code, so the _bInitializing
        /// guard below is what keeps a programmatic revert from starting another relayout.
        /// </summary>
        private void cmbWidth_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // Changes made while the flag is raised, such as restoring the previous width index
            // below, return here without doing any layout work.
            if (_bInitializing)
            {
                return;
            }
			if (!_bInitializing)
			{
                // The double-row warning applies only to format index 1 with width index 0 or 1.
                // Any other combination goes straight to relayout.
                if (cmbFormat.SelectedIndex == 1 && cmbWidth.SelectedIndex < 2)
                {
                    // Scans pages for a text object that has content and two rows. The inner break
                    // leaves the item loop and the bflag check leaves the page loop, so the scan
                    // stops at the first match.
                    bool bflag = false;
                    for (int n = 0; n < _pageItems.Count; n++)
                    {
                        foreach (GBase b in ((GPageItem)_pageItems[n]).GraphicsItems)
                        {
                            if (b.ObjectID == ObjectIDs.TEXT)
                            {
                                GText text = (GText)b;
                                if (text.Length > 0 && text.RowCount == 2)
                                {
                                    bflag = true;
                                    break;
                                }
                            }
                        }
                        if (bflag)
                        {
                            break;
                        }
                    }
                    if (bflag)
                    {
                        // The warning depends on the UI language. For any language other than
                        // these two, no dialog is shown and the change proceeds.
                        if (frmMain.Language == LanguageDef.LAN_CHS)
                        {
                            if (MessageBox.Show(this, "存在双行内容，设置此规格将会丢失一部分内容，是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                            {
                                // Restores the index kept in cmbwidthselectindex with the flag
                                // raised, so the re-entrant call returns at once. The method then
                                // exits before any relayout or SetCurrentPage call.
                                this._bInitializing = true;
                                this.cmbWidth.SelectedIndex = this.cmbwidthselectindex;
                                this._bInitializing = false;
                                return;
                            }
                        }
                        else if (frmMain.Language == LanguageDef.LAN_ENG)
                        {
                            if (MessageBox.Show(this, "Current width doesn't support double rows, Continue?", "Exclamation", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                            {
                                // Same revert as in the other language branch.
                                this._bInitializing = true;
                                this.cmbWidth.SelectedIndex = this.cmbwidthselectindex;
                                this._bInitializing = false;
                                return;
                            }
                        }
                    }
                }
                // Both values start at zero and are filled through ref. Anything
                // InitSomecmbFormatMsg leaves unassigned is written into every page setup as zero.
                float f10BsegWidth = 0;
                float fMargin = 0;
                InitSomecmbFormatMsg(ref f10BsegWidth, ref fMargin);

                SizeF sizePageValidSize = new SizeF();
				int i;
				// Only the first _nMaxPageCnt entries of _pageItems get the new setup and graphic
				// layout. The text passes further down walk _pageItems.Count instead.
				for (i = 0; i < _nMaxPageCnt; i++)
				{
					GPageItem ppi = (GPageItem)_pageItems[i];
					// fred and fbule hold the old valid area's top and bottom Y, read before
					// PageSetup is reassigned. Every graphic below keeps its distance to these old
					// edges when it is mapped onto the new valid area.
					float fred = ppi.PageValidRect.Y;
					float fbule = ppi.PageValidRect.Y + ppi.PageValidSize.Height;
					// The width and equal top and bottom margins are set on the value read from
					// the page and only take effect when it is assigned back through PageSetup.
					PageSetupInfo si = ppi.PageSetup;
					si.PageSize.Width = f10BsegWidth;
					si.PageMargin.fBottom = (si.PageMargin.fTop = fMargin);
					ppi.PageSetup = si;
					// This size becomes PageValidSize for every text on this page.
					sizePageValidSize = si.GetRealPageSeizeInPoint();
					// Pages are stacked vertically, with page i at _ptMargin.Y + i*(_ptMargin.Y +
					// page height). For example, a margin of 10 and a height of 100 place page 0
					// at Y 10, page 1 at 120 and page 2 at 230.
					ppi.Offset = new PointF((float)this._ptMargin.X, (float)(this._ptMargin.Y + (this._ptMargin.Y + ppi.Size.Height) * i));
					foreach (GBase gbase in ppi.GraphicsItems)
					{
						if (gbase.ObjectID == ObjectIDs.TEXT)
						{
							GText gtext = (GText)gbase;
							PointF offset = ppi.Offset;
							// Text is anchored horizontally at the page offset shifted right by
							// AppendWidth.
							float x = offset.X + ppi.AppendWidth;
							offset = ppi.Offset;
							gtext.PageOffset = new PointF(x, offset.Y);
							gtext.PageMargin = ppi.PageMargin;
							gtext.PageValidSize = sizePageValidSize;
						}
						else if (gbase.ObjectID == ObjectIDs.Barbolas)
						{
							// The width is capped at the new valid width minus 0.5. The height is
							// new valid height - 0.5 - bottom gap - top gap. For example, old top
							// 10, old bottom 110, item Y 30 and height 50 give a bottom gap of 30
							// and a top gap of 20, so a new valid height of 60 gives 59.5 - 30 -
							// 20 = 9.5. A new area shorter than the two gaps produces a zero or
							// negative height, which is assigned as is.
							GBarbolas gbarboals = (GBarbolas)gbase;
							SizeF sizef = default(SizeF);
							sizef.Width = System.Math.Min(((GSigns)gbarboals).Size.Width, ppi.PageValidSize.Width - 0.5f);
							float height = ppi.PageValidSize.Height - 0.5f;
							float point = fbule;
							PointF location = ((GSigns)gbarboals).Location;
							float value = height - (point - location.Y - (float)((GSigns)gbarboals).Size.Height);
							PointF point2 = ((GSigns)gbarboals).Location;
							sizef.Height = value - (point2.Y - fred);
							((GSigns)gbarboals).Size = sizef;
							GBarbolas gbarbolas = gbarboals;
							// The new Y keeps the old offset from the top edge: old Y - old top +
							// new valid rect Y. X is unchanged.
							PointF point3 = ((GSigns)gbarboals).Location;
							float x2 = point3.X;
							PointF point4 = ((GSigns)gbarboals).Location;
							((GSigns)gbarbolas).Location = new PointF(x2, point4.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.PAGEFRAME)
						{
							// Uses the same gap-keeping resize as above, except the width cap is
							// valid width minus 1 and the full new valid height is used without
							// the 0.5 reduction.
							PageFrame pageFrame = (PageFrame)gbase;
							SizeF sizef2 = default(SizeF);
							sizef2.Width = System.Math.Min(pageFrame.Size.Width, ppi.PageValidSize.Width - 1f);
							float height2 = ppi.PageValidSize.Height;
							float y = fbule;
							PointF position = pageFrame.Position;
							float value2 = height2 - (y - position.Y - pageFrame.Size.Height);
							PointF position2 = pageFrame.Position;
							sizef2.Height = value2 - (position2.Y - fred);
							pageFrame.Size = sizef2;
							PageFrame pageFrame2 = pageFrame;
							PointF position3 = pageFrame.Position;
							float x3 = position3.X;
							PointF position4 = pageFrame.Position;
							pageFrame2.Position = new PointF(x3, position4.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.GIMAGE)
						{
							// Images use the same rule as page frames: width capped at valid width
							// minus 1, full valid height, and Y moved relative to the top edge.
							GImage gimage = (GImage)gbase;
							SizeF sizef3 = default(SizeF);
							sizef3.Width = System.Math.Min(gimage.Size.Width, ppi.PageValidSize.Width - 1f);
							float height3 = ppi.PageValidSize.Height;
							float y2 = fbule;
							PointF location2 = gimage.Location;
							float value3 = height3 - (y2 - location2.Y - (float)gimage.Size.Height);
							PointF location3 = gimage.Location;
							sizef3.Height = value3 - (location3.Y - fred);
							gimage.Size = sizef3;
							GImage gimage2 = gimage;
							PointF location4 = gimage.Location;
							float x4 = location4.X;
							PointF location5 = gimage.Location;
							gimage2.Location = new PointF(x4, location5.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.SIGN)
						{
							// Signs follow the same width cap, gap-keeping height and top-relative
							// move as images.
							GSigns gsigns = (GSigns)gbase;
							SizeF sizef4 = default(SizeF);
							sizef4.Width = System.Math.Min(gsigns.Size.Width, ppi.PageValidSize.Width - 1f);
							float height4 = ppi.PageValidSize.Height;
							float y3 = fbule;
							PointF location6 = gsigns.Location;
							float value4 = height4 - (y3 - location6.Y - (float)gsigns.Size.Height);
							PointF location7 = gsigns.Location;
							sizef4.Height = value4 - (location7.Y - fred);
							gsigns.Size = sizef4;
							GSigns gsigns2 = gsigns;
							PointF location8 = gsigns.Location;
							float x5 = location8.X;
							PointF location9 = gsigns.Location;
							gsigns2.Location = new PointF(x5, location9.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.ELLIPSE)
						{
							// Ellipses measure against PageValidRect instead of PageValidSize,
							// with a 0.5 width reduction and no height reduction.
							GEllipse gellipse = (GEllipse)gbase;
							SizeF sizef5 = default(SizeF);
							sizef5.Width = System.Math.Min(gellipse.Size.Width, ppi.PageValidRect.Width - 0.5f);
							float height5 = ppi.PageValidRect.Height;
							float y4 = fbule;
							PointF position5 = gellipse.Position;
							float value5 = height5 - (y4 - position5.Y - gellipse.Size.Height);
							PointF position6 = gellipse.Position;
							sizef5.Height = value5 - (position6.Y - fred);
							gellipse.Size = sizef5;
							GEllipse gellipse2 = gellipse;
							PointF position7 = gellipse.Position;
							float x6 = position7.X;
							PointF position8 = gellipse.Position;
							gellipse2.Position = new PointF(x6, position8.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.FREELINE)
						{
							// Free lines read their size from GetBound and write it back through
							// SetBound truncated to int, so a computed height of 37.8 becomes 37.
							GFreeLine gfreeLine = (GFreeLine)gbase;
							SizeF sizef6 = default(SizeF);
							sizef6.Width = System.Math.Min((float)((GBase)gfreeLine).GetBound().Size.Width, ppi.PageValidRect.Width - 0.5f);
							float height6 = ppi.PageValidRect.Height;
							float y5 = fbule;
							PointF location10 = gfreeLine.Location;
							float value6 = height6 - (y5 - location10.Y - (float)((GBase)gfreeLine).GetBound().Size.Height);
							PointF location11 = gfreeLine.Location;
							sizef6.Height = value6 - (location11.Y - fred);
							gfreeLine.SetBound((int)sizef6.Width, (int)sizef6.Height);
							GFreeLine gfreeLine2 = gfreeLine;
							PointF location12 = gfreeLine.Location;
							float x7 = location12.X;
							PointF location13 = gfreeLine.Location;
							gfreeLine2.Location = new PointF(x7, location13.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.RECTANGLE)
						{
							// Rectangles use the same PageValidRect-based rule as ellipses.
							GRectangle grectangle = (GRectangle)gbase;
							SizeF sizef7 = default(SizeF);
							sizef7.Width = System.Math.Min(grectangle.Size.Width, ppi.PageValidRect.Width - 0.5f);
							float height7 = ppi.PageValidRect.Height;
							float y6 = fbule;
							PointF position9 = grectangle.Position;
							float value7 = height7 - (y6 - position9.Y - grectangle.Size.Height);
							PointF position10 = grectangle.Position;
							sizef7.Height = value7 - (position10.Y - fred);
							grectangle.Size = sizef7;
							GRectangle grectangle2 = grectangle;
							PointF position11 = grectangle.Position;
							float x8 = position11.X;
							PointF position12 = grectangle.Position;
							grectangle2.Position = new PointF(x8, position12.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.LINE)
						{
							// Lines are moved point by point instead of resized. The first point
							// keeps its distance from the top edge and the second keeps its
							// distance from the bottom edge. For example, old top 10, old bottom
							// 110 and a new rect at Y 10 with height 60 leave a first point at Y
							// 20 at 20, while a second point at Y 100 moves to 60 - 10 + 10 = 60.
							// X values stay unchanged.
							Line line = (Line)gbase;
							line.FirstPoint = new Point(line.FirstPoint.X, (int)((float)line.FirstPoint.Y - fred + ppi.PageValidRect.Y));
							line.SecondPoint = new Point(line.SecondPoint.X, (int)(ppi.PageValidRect.Height - (fbule - (float)line.SecondPoint.Y) + ppi.PageValidRect.Y));
						}
						else if (gbase.ObjectID == ObjectIDs.POLYGON)
						{
							// Polygons follow the free-line rule, with their location read and
							// written through the GFreeLine cast.
							GPolygon gpolygon = (GPolygon)gbase;
							SizeF sizef8 = default(SizeF);
							sizef8.Width = System.Math.Min((float)((GBase)gpolygon).GetBound().Width, ppi.PageValidRect.Width - 0.5f);
							float height8 = ppi.PageValidRect.Height;
							float y7 = fbule;
							PointF location14 = ((GFreeLine)gpolygon).Location;
							float value8 = height8 - (y7 - location14.Y - (float)((GBase)gpolygon).GetBound().Height);
							PointF location15 = ((GFreeLine)gpolygon).Location;
							sizef8.Height = value8 - (location15.Y - fred);
							gpolygon.SetBound((int)sizef8.Width, (int)sizef8.Height);
							GPolygon gpolygon2 = gpolygon;
							PointF location16 = ((GFreeLine)gpolygon).Location;
							float x9 = location16.X;
							PointF location17 = ((GFreeLine)gpolygon).Location;
							((GFreeLine)gpolygon2).Location = new PointF(x9, location17.Y - fred + ppi.PageValidRect.Y);
						}
						else if (gbase.ObjectID == ObjectIDs.BARCODE)
						{
							// Barcodes ignore their old position. They are placed at sub-page 0's
							// location plus this page's PageRect origin plus 1 on each axis.
							BarCode barCode = (BarCode)gbase;
							PointF point5 = _pgSetup.GetSubPageLocation(0);
							point5.Y += ((GPageItem)this._pageItems[i]).PageRect.Y + 1f;
							point5.X += ((GPageItem)this._pageItems[i]).PageRect.X + 1f;
							barCode.Position = point5;
							// The height is the sub-page valid height minus 2.5, truncated, so
							// 40.9 gives 38.4 and is stored as 38.
							barCode.Height = (float)((int)(_pgSetup.GetSubPageValidSize().Height - 2.5f));
						}
					}
				}
				Region reg = new Region(Rectangle.Empty);
				// Text layout branches on the setup's page width: below 8, below 12, or anything
				// larger. Widths passed to the font size helpers are truncated, so 7.9 counts as
				// 7.
				if (_pgSetup.PageSize.Width < 8f)
				{
					// The toolbar switches from the DL text tool to the plain text tool while the
					// flag is raised, so the checked-state changes count as programmatic.
					_bInitializing = true;
					tsbToolsDLText.Checked = false;
					tsbToolsText.Checked = true;
					_bInitializing = false;
					// f_temp starts as the one-row default for this width. It is the size given to
					// two-row texts and to single-row texts taller than the page.
					float f_temp = GetDefaultFontSize(1, (int)_pgSetup.PageSize.Width);
					// This is the real page height in points, the limit above which single-row
					// text is shrunk.
					float fh = _pgSetup.GetRealPageSeizeInPoint().Height;
					for (int j = 0; j < _pageItems.Count; j++)
					{
						GPageItem ppitem = (GPageItem)_pageItems[j];
						for (int k = ppitem.GraphicsItems.Count - 1; k >= 0; k--)
						{
							GBase gbase2 = (GBase)ppitem.GraphicsItems[k];
							if (gbase2.ObjectID == ObjectIDs.TEXT)
							{
								GText gtext2 = (GText)gbase2;
								if (gtext2.Length > 0)
								{
									reg.Union(((GBase)gtext2).GetRgn());
									TFont curfont = gtext2.CurrentFont.Copy();
									// For two-row text, widths 6 and 7 force size 7. Width 5 first
									// converts the text to a single line and keeps the default
									// size. Any other width keeps the default size.
									if (gtext2.RowCount == 2)
									{
                                        try
                                        {
                                            if ((int)_pgSetup.PageSize.Width == 6)
                                            {
                                                f_temp = 7;
                                            }
                                            else if ((int)_pgSetup.PageSize.Width == 7)
                                            {
                                               f_temp = 7;
                                            }
                                            else if ((int)_pgSetup.PageSize.Width == 5)
                                            {
                                                gtext2.ChangeToSingleLine(curfont);
                                            }

                                            // curfont is capped at f_temp, and this capped size is
                                            // the one later stored in RecordFont and passed to the
                                            // font callback.
                                            curfont.FontSize = (float)System.Math.Min(curfont.FontSize, f_temp);
                                      
                                              gtext2.SetFontSize(f_temp);
                                        }
                                        catch (System.Exception exception)
                                        {
                                            // An exception shows its message and leaves the
                                            // handler. Pages already processed keep their new
                                            // layout, while the view refresh and SetCurrentPage
                                            // are skipped.
                                            MessageBox.Show(exception.Message);
                                            return;
                                        }
                                        // Resets the second InsertZeroNum value for page j after
                                        // the two-row adjustment.
                                        GText.InsertZeroNum[j][1] = 0;
										int x = 0;
										// The vertical move centres the text on the page, computed
										// as target top minus current top and rounded with +0.5
										// before truncation. For example, offset Y 120, page
										// height 100, text height 40 and position Y 125 give 120 +
										// 30 - 125 + 0.5 = 25.5, so y is 25.
										int y = (int)(ppitem.Offset.Y + (ppitem.PageSize.Height - (float)gtext2.Height) / 2f - gtext2.Position.Y + 0.5f);
										if (gtext2.textalign == TextAlign.Center)
										{
											// Each line of double-line text gets its own shift,
											// equal to its centred left edge minus its current
											// left edge plus 0.5. For example, offset X 10,
											// AppendWidth 0, page width 200, line width 80 and
											// line X 50 give 10 + 60 + 0.5 - 50 = 20.5, stored as
											// 20.
											if (gtext2.isDline)
											{
												gtext2.IsMoveSit = true;
												PointF lineOffset = ppitem.Offset;
												gtext2.doublelineOffsetWidth[0] = (int)(lineOffset.X + ppitem.AppendWidth + (ppitem.PageSize.Width - (float)gtext2.paragraphitem[0].Width) / 2f + 0.5f - gtext2.Position.X - (gtext2.paragraphitem[0].Location.X - gtext2.Position.X));
												lineOffset = ppitem.Offset;
												gtext2.doublelineOffsetWidth[1] = (int)(lineOffset.X + ppitem.AppendWidth + (ppitem.PageSize.Width - (float)gtext2.paragraphitem[1].Width) / 2f + 0.5f - gtext2.Position.X - (gtext2.paragraphitem[1].Location.X - gtext2.Position.X));
											}
											PointF offset2 = ppitem.Offset;
											// The whole-text horizontal shift moves the text from
											// its current X to the centred X and is truncated
											// without the 0.5 rounding.
											x = (int)(offset2.X + ppitem.AppendWidth + (ppitem.PageSize.Width - (float)gtext2.Width) / 2f - gtext2.Position.X);
										}
										else if (gtext2.textalign == TextAlign.Left)
										{
											// Left-aligned text clears the per-line offsets and
											// gets no horizontal shift, only the vertical centring
											// move.
											if (gtext2.isDline)
											{
												gtext2.doublelineOffsetWidth[0] = 0;
												gtext2.doublelineOffsetWidth[1] = 0;
											}
											x = 0;
										}
										((GBase)gtext2).EndDrag(x, y);
									}
									else
									{
                                        // Single-row text is shrunk only when it is taller than
                                        // the page. Its curfont copy keeps the old size, and that
                                        // old size is what gets recorded below.
                                        if (gtext2.Height > fh)
                                        {
                                            gtext2.SetFontSize(f_temp);
                                        }
										if (gtext2.textalign == TextAlign.Center)
										{
											PointF offset2 = ppitem.Offset;
											int dx = (int)(offset2.X + ppitem.AppendWidth + (ppitem.PageSize.Width - (float)gtext2.Width) / 2f - gtext2.Position.X);
											offset2 = ppitem.Offset;
											((GBase)gtext2).EndDrag(dx, (int)(offset2.Y + (ppitem.PageSize.Height - (float)gtext2.Height) / 2f - gtext2.Position.Y + 0.5f));
										}
										else if (gtext2.textalign == TextAlign.Left)
										{
											int dx2 = 0;
											PointF offset2 = ppitem.Offset;
											((GBase)gtext2).EndDrag(dx2, (int)(offset2.Y + (ppitem.PageSize.Height - (float)gtext2.Height) / 2f - gtext2.Position.Y + 0.5f));
										}
									}
									// RecordFont is written at the current page index for every
									// text on every page, so the last text processed sets the
									// stored value.
									GText.RecordFont[this._nCurrentPage].FontSize = curfont.FontSize;
									reg.Union(((GBase)gtext2).GetRgn());
									// Only texts on the page currently shown feed
									// GText_FontCallBack.
									if (ppitem.Index == this._nCurrentPage)
									{
										GText_FontCallBack(curfont);
									}
								}
								else if (ppitem.Index == this._nCurrentPage)
								{
									ForceRecreate();
								}
								// The undo/redo history of every text, empty or not, is cleared
								// after the width change.
								gtext2.ClearUndoRedo();
							}
						}
					}
				}
				else if (_pgSetup.PageSize.Width < 12f)
				{
					GetMaxFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width);
                    // The page-height limit is computed once for this branch.
                    float fh = _pgSetup.GetRealPageSeizeInPoint().Height;
					for (int l = 0; l < _pageItems.Count; l++)
					{
						GPageItem ppitem2 = (GPageItem)_pageItems[l];
						for (int m = ppitem2.GraphicsItems.Count - 1; m >= 0; m--)
						{
							GBase gbase3 = (GBase)ppitem2.GraphicsItems[m];
							if (gbase3.ObjectID == ObjectIDs.TEXT)
							{
								GText gtext3 = (GText)gbase3;
								if (gtext3.Length > 0)
								{
									reg.Union(((GBase)gtext3).GetRgn());
									TFont curfont2 = gtext3.CurrentFont.Copy();
									// A text taller than the page is shrunk to the maximum size
									// for its own row count at this width. Unlike the narrow
									// branch, two-row text stays two-row.
									if (gtext3.Height > fh)
									{
										try
										{
											curfont2.FontSize = GetMaxFontSize(gtext3.RowCount, (int)_pgSetup.PageSize.Width);
											gtext3.SetFontSize(curfont2.FontSize);
										}
										catch (System.Exception exception2)
										{
											MessageBox.Show(exception2.Message);
											return;
										}
									}
									// Centring and left alignment use the same offsets and
									// rounding as the narrow branch.
									if (gtext3.textalign == TextAlign.Center)
									{
										if (gtext3.isDline)
										{
											gtext3.IsMoveSit = true;
											PointF lineOffset3 = ppitem2.Offset;
											gtext3.doublelineOffsetWidth[0] = (int)(lineOffset3.X + ppitem2.AppendWidth + (ppitem2.PageSize.Width - (float)gtext3.paragraphitem[0].Width) / 2f + 0.5f - gtext3.Position.X - (gtext3.paragraphitem[0].Location.X - gtext3.Position.X));
											lineOffset3 = ppitem2.Offset;
											gtext3.doublelineOffsetWidth[1] = (int)(lineOffset3.X + ppitem2.AppendWidth + (ppitem2.PageSize.Width - (float)gtext3.paragraphitem[1].Width) / 2f + 0.5f - gtext3.Position.X - (gtext3.paragraphitem[1].Location.X - gtext3.Position.X));
										}
										PointF offset3 = ppitem2.Offset;
										int dx3 = (int)(offset3.X + ppitem2.AppendWidth + (ppitem2.PageSize.Width - (float)gtext3.Width) / 2f - gtext3.Position.X);
										offset3 = ppitem2.Offset;
										((GBase)gtext3).EndDrag(dx3, (int)(offset3.Y + (ppitem2.PageSize.Height - (float)gtext3.Height) / 2f - gtext3.Position.Y + 0.5f));
									}
									else if (gtext3.textalign == TextAlign.Left)
									{
										if (gtext3.isDline)
										{
											gtext3.doublelineOffsetWidth[0] = 0;
											gtext3.doublelineOffsetWidth[1] = 0;
										}
										int dx4 = 0;
										PointF offset3 = ppitem2.Offset;
										((GBase)gtext3).EndDrag(dx4, (int)(offset3.Y + (ppitem2.PageSize.Height - (float)gtext3.Height) / 2f - gtext3.Position.Y + 0.5f));
									}
									reg.Union(((GBase)gtext3).GetRgn());
									GText.RecordFont[this._nCurrentPage].FontSize = curfont2.FontSize;
									if (ppitem2.Index == this._nCurrentPage)
									{
										GText_FontCallBack(curfont2);
									}
								}
								else if (ppitem2.Index == this._nCurrentPage)
								{
									ForceRecreate();
								}
								gtext3.ClearUndoRedo();
							}
						}
					}
				}
				else
				{
					// Unlike the narrower branches, this one lays out empty texts as well and
					// leaves RecordFont, the font callback and undo history untouched.
					foreach (GPageItem ppitem3 in this._pageItems)
					{
						foreach (GBase gbase4 in ppitem3.GraphicsItems)
						{
							if (gbase4.ObjectID == ObjectIDs.TEXT)
							{
								GText gtext4 = (GText)gbase4;
								reg.Union(((GBase)gtext4).GetRgn());
								TFont curfont3 = gtext4.CurrentFont.Copy();
								float fh = _pgSetup.GetRealPageSeizeInPoint().Height;
								// Only text taller than the real page height is resized, to the
								// maximum for its row count.
								if (gtext4.Height > fh)
								{
									curfont3.FontSize = GetMaxFontSize(gtext4.RowCount, (int)_pgSetup.PageSize.Width);
									gtext4.SetFontSize(curfont3.FontSize);
								}
								if (gtext4.textalign == TextAlign.Center)
								{
									if (gtext4.isDline)
									{
										gtext4.IsMoveSit = true;
										PointF lineOffset4 = ppitem3.Offset;
										gtext4.doublelineOffsetWidth[0] = (int)(lineOffset4.X + ppitem3.AppendWidth + (ppitem3.PageSize.Width - (float)gtext4.paragraphitem[0].Width) / 2f + 0.5f - gtext4.Position.X - (gtext4.paragraphitem[0].Location.X - gtext4.Position.X));
										lineOffset4 = ppitem3.Offset;
										gtext4.doublelineOffsetWidth[1] = (int)(lineOffset4.X + ppitem3.AppendWidth + (ppitem3.PageSize.Width - (float)gtext4.paragraphitem[1].Width) / 2f + 0.5f - gtext4.Position.X - (gtext4.paragraphitem[1].Location.X - gtext4.Position.X));
									}
									PointF offset4 = ppitem3.Offset;
									int dx5 = (int)(offset4.X + ppitem3.AppendWidth + (ppitem3.PageSize.Width - (float)gtext4.Width) / 2f - gtext4.Position.X);
									offset4 = ppitem3.Offset;
									((GBase)gtext4).EndDrag(dx5, (int)(offset4.Y + (ppitem3.PageSize.Height - (float)gtext4.Height) / 2f - gtext4.Position.Y + 0.5f));
								}
								else if (gtext4.textalign == TextAlign.Left)
								{
									if (gtext4.isDline)
									{
										gtext4.doublelineOffsetWidth[0] = 0;
										gtext4.doublelineOffsetWidth[1] = 0;
									}
									int dx6 = 0;
									PointF offset4 = ppitem3.Offset;
									((GBase)gtext4).EndDrag(dx6, (int)(offset4.Y + (ppitem3.PageSize.Height - (float)gtext4.Height) / 2f - gtext4.Position.Y + 0.5f));
								}
								reg.Union(((GBase)gtext4).GetRgn());
							}
						}
					}
				}
				GPageItem ppitem4 = (GPageItem)this._pageItems[this._nCurrentPage];
				// After relayout, scroll ranges are recomputed for the new page sizes, the whole
				// view panel is repainted and focus returns to the view.
				ResetViewScrollRang();
				pnlView.Invalidate();
				SetFocus2View();
				// With a text in edit, its font size is capped to the maximum for its rows at the
				// new width and pushed to the callback. Without one, the size combo is set to the
				// maximum for the configured row count.
				if (_curGText != null)
				{
					_curGText.ReFocus();
                    try
                    {
                        _curGText.FontSize = (float)System.Math.Min(this._curGText.FontSize, (float)GetMaxFontSize(this._curGText.RowCount, (int)this._pgSetup.PageSize.Width));

                    }
                    catch (System.Exception exception3)
                    {
                        MessageBox.Show(exception3.Message);
                        return;
                    }
                    GText_FontCallBack(this._curGText.CurrentFont);
                    // Each of the first _nMaxPageCnt pages gets a recorded size: the two-row
                    // maximum if any of its texts has two rows, otherwise the one-row default.
                    // bROW is reset for each page.
                    try
                    {
                        bool bROW = false;
                        for (int i2 = 0; i2 < this._nMaxPageCnt; i2++)
                        {
                            foreach (GBase b2 in ((GPageItem)this._pageItems[i2]).GraphicsItems)
                            {
                                if (b2.ObjectID == ObjectIDs.TEXT && ((GText)b2).RowCount == 2)
                                {
                                    bROW = true;
                                    break;
                                }
                            }
                            if (bROW)
                            {
                                GText.RecordFont[i2].FontSize = GetMaxFontSize(2, (int)this._pgSetup.PageSize.Width);
                            }
                            else
                            {
                                GText.RecordFont[i2].FontSize = GetDefaultFontSize(1, (int)this._pgSetup.PageSize.Width);
                            }
                            bROW = false;
                        }
                    }
                    catch (System.Exception exception3)
                    {
                        MessageBox.Show(exception3.Message);
                        return;                    
                    }
                    
                    try
                    {
                        // The combo text is looked up from the size truncated to int.
                        tsbTextFontSizeCmb.Text = GetFontTextByFontSize((int)_curGText.FontSize);
                    }
                    catch (System.Exception exception4)
                    {
                        MessageBox.Show(exception4.Message);
                        return;
                    }
                }
                else
                {
                    float f_maxfontsize = GetMaxFontSize(this.GetRowCountSet(), (int)this._pgSetup.PageSize.Width);
                    // IndexOf returns -1 when the maximum is not in _lstFloatFontSize, and a
                    // SelectedIndex of -1 leaves the combo with no selection.
                    this.tsbTextFontSizeCmb.SelectedIndex = frmMain._lstFloatFontSize.IndexOf(f_maxfontsize);
                    try
                    {
                        // This is the same per-page pass as above, except pages without two-row
                        // text get the one-row maximum instead of the one-row default.
                        bool bROW = false;
                        for (int i3 = 0; i3 < this._nMaxPageCnt; i3++)
                        {
                            foreach (GBase b2 in ((GPageItem)this._pageItems[i3]).GraphicsItems)
                            {
                                if (b2.ObjectID == ObjectIDs.TEXT && ((GText)b2).RowCount == 2)
                                {
                                    bROW = true;
                                    break;
                                }
                            }
                            if (bROW)
                            {
                                GText.RecordFont[i3].FontSize = GetMaxFontSize(2, (int)this._pgSetup.PageSize.Width);
                            }
                            else
                            {
                                GText.RecordFont[i3].FontSize = GetMaxFontSize(1, (int)this._pgSetup.PageSize.Width);
                            }
                            bROW = false;
                        }
                    }
                    catch (System.Exception exception3)
                    {
                        MessageBox.Show(exception3.Message);
                        return;  
                    }
				}
                // Invoke runs the turnmediawith delegate synchronously on the form's UI thread,
                // after all layout and font state has been updated.
                this.Invoke(turnmediawith);
			}
			// Runs after every completed relayout. The early returns for a declined warning or a
			// caught exception skip it.
			SetCurrentPage(this._nCurrentPage);
		}
	}
}
