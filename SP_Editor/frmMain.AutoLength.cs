/*
 * Applies page-length changes for the editor form. A numeric change goes to one of four scopes:
 * all pages, the current page, a typed range, or the current page through the last. It is applied
 * only if no text item is too wide for the new length, and then texts are re-centred or
 * left-aligned and their area repainted. Turning automatic length on sets every page to autolen
 * after Cut_Page_Str confirms; turning it off fits each page's length to bounds from GetTextRect
 * and GetExcludeTextRect. Shared state is _pgSetup, each page's own PageSetup, the
 * RowItem.selectauto flags and _bInitializing, which keeps handlers from re-running while code
 * sets controls. The auto-truncation checkbox state is stored in the registry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Reflection;
using System.Security.Permissions;
using System.Drawing.Imaging;

using SPDATA;
using ElnoRa;
using MyGraphics;

using PageSetup;
using PrintSetup;

namespace SP_Editor
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Applies a new page length from a numeric control to the pages chosen by cb_select.
		/// Nothing happens while _bInitializing is set or nudLength_Bel is false. Code that resets
		/// the control's value clears nudLength_Bel around that assignment, so the reset does not
		/// come back in here.
		/// </summary>
		private void NumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			if (!_bInitializing)
			{
				if (nudLength_Bel)
				{
					{
						if (nudLength_Bel)
						{

							// BeginInvoke defers this work until after the current ValueChanged
							// event returns, so the control finishes its own update before message
							// boxes appear or its value is reset.
							BeginInvoke(new MethodInvoker(delegate ()
							{
								NumericUpDown oNumUpDn = (NumericUpDown)sender;
								// Scope by index: 0 with rb_select checked is every page, 1 the
								// current page, 2 the typed start and end, 3 the current page
								// through the last. With index 0 and rb_select unchecked, no
								// branch runs.
								if (cb_select.SelectedIndex == 0 && rb_select.Checked == true)
								{
									for (int i = 0; i < _nMaxPageCnt; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												// The width limit for a requested length L is 13 +
												// (L - 6) * 4; for L = 10 that is 13 + 16 = 29, so a
												// text wider than 29 rejects the change. The whole
												// scope is checked before anything is modified, so a
												// rejection leaves every page untouched.
												if ((decimal)((GText)gBases).Width > (decimal)13 + (oNumUpDn.Value - 6) * 4)
												{
													if (Language == LanguageDef.LAN_CHS)
														MessageBox.Show(this, "部分内容超长，请调整后重试！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
													else if (Language == LanguageDef.LAN_ENG)
														MessageBox.Show(this, "Segment length exceeds limit, Please adjust and try again!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
													SetFocus2View();
													if (_curGText != null)
													{
														_curGText.ReFocus();
													}
													// Puts the control back to the length still held in
													// _pgSetup, truncated by the int cast (55.7 shows as
													// 55). nudLength_Bel is false during the assignment,
													// so the ValueChanged it raises is ignored.
													nudLength_Bel = false;
													oNumUpDn.Value = (int)_pgSetup.PageSize.Length;
													nudLength_Bel = true;
													return;
												}
											}
										}
									}
									// The shared setup changes only after every page has passed,
									// and RefreshAllPageSetup pushes it to the pages so the
									// realignment below sees the new page widths.
									_pgSetup.PageSize.Length = (float)oNumUpDn.Value;
									RefreshAllPageSetup();
									// Starts empty and takes each text's region both before and
									// after it moves, so the repaint covers old and new positions.
									Region ClippingRegion = new Region(Rectangle.Empty);
									for (int i = 0; i < _nMaxPageCnt; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												GText gText = (GText)gBases;
												ClippingRegion.Union(((GBase)gText).GetRgn());
												// Centred text moves horizontally by Offset.X +
												// AppendWidth + (PageSize.Width - Width) / 2 -
												// Position.X. With Offset.X 100, AppendWidth 0, page
												// width 200, text width 80 and Position.X 110, the
												// move is 100 + 60 - 110 = 50. Left-aligned text
												// gets a zero offset; other alignments are left as
												// they are.
												if (gText.textalign == TextAlign.Center)
												{
													if (gText.isDline == true)
													{
														// Each line of a double-line text is centred on its
														// own width. The expression reduces to Offset.X +
														// AppendWidth + (PageSize.Width - lineWidth) / 2 +
														// 0.5 - line Location.X, and the 0.5 makes the int
														// cast round positive values to nearest.
														gText.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[0].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[0].Location.X - gText.Position.X));
														gText.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[1].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[1].Location.X - gText.Position.X));
													}
													((GBase)gText).EndDrag((int)((pageItem.Offset.X + pageItem.AppendWidth + (pageItem.PageSize.Width - (float)gText.Width) / 2.0f - gText.Position.X)), 0);
												}
												else if (gText.textalign == TextAlign.Left)
												{
													if (gText.isDline == true)
													{
														// Left-aligned double-line text drops any per-line
														// centring offsets.
														gText.doublelineOffsetWidth[0] = 0;
														gText.doublelineOffsetWidth[1] = 0;
													}
													((GBase)gText).EndDrag(0, 0);
												}
												ClippingRegion.Union(((GBase)gText).GetRgn());
											}
										}
										// Clears this page's RowItem.selectauto flag, the flag
										// chkAutoLength sets to 1 on every page when auto length
										// is turned on.
										RowItem.selectauto[i] = 0;
									}
									// RegionToClient maps the collected region into pnlView
									// coordinates, so only the moved texts are repainted.
									pnlView.Invalidate(RegionToClient(ClippingRegion));
									SetFocus2View();
									if (_curGText != null)
									{
										_curGText.ReFocus();
									}
								}
								else if (cb_select.SelectedIndex == 1)
								{
									// Same check-then-apply sequence, limited to the page at
									// _nCurrentPage and pushed through RefreshPageSetup.
									GPageItem pageItem = (GPageItem)_pageItems[_nCurrentPage];
									foreach (GBase gBases in pageItem.GraphicsItems)
									{
										if (gBases.ObjectID == ObjectIDs.objTEXT)
										{
											if ((decimal)((GText)gBases).Width > (decimal)13 + (oNumUpDn.Value - 6) * 4)
											{

												if (Language == LanguageDef.LAN_CHS)
													MessageBox.Show(this, "部分内容超长，请调整后重试！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
												else if (Language == LanguageDef.LAN_ENG)
													MessageBox.Show(this, "Segment length exceeds limit,Please adjust and try again!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
												SetFocus2View();
												if (_curGText != null)
												{
													_curGText.ReFocus();
												}
												nudLength_Bel = false;
												oNumUpDn.Value = (int)_pgSetup.PageSize.Length;
												nudLength_Bel = true;
												return;
											}
										}
									}

									_pgSetup.PageSize.Length = (float)oNumUpDn.Value;
									RefreshPageSetup();
									Region ClippingRegion = new Region(Rectangle.Empty);
									foreach (GBase gBases in pageItem.GraphicsItems)
									{
										if (gBases.ObjectID == ObjectIDs.objTEXT)
										{
											GText gText = (GText)gBases;
											ClippingRegion.Union(((GBase)gText).GetRgn());
											if (gText.textalign == TextAlign.Center)
											{
												if (gText.isDline == true)
												{
													gText.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[0].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[0].Location.X - gText.Position.X));
													gText.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[1].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[1].Location.X - gText.Position.X));
												}
												((GBase)gText).EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.Width) / 2.0f - gText.Position.X)), 0);
											}
											else if (gText.textalign == TextAlign.Left)
											{
												if (gText.isDline == true)
												{
													gText.doublelineOffsetWidth[0] = 0;
													gText.doublelineOffsetWidth[1] = 0;
												}
												((GBase)gText).EndDrag(0, 0);
											}
											ClippingRegion.Union(((GBase)gText).GetRgn());
										}
									}
									// Only the current page's selectauto flag is cleared in this
									// scope.
									RowItem.selectauto[_nCurrentPage] = 0;
									pnlView.Invalidate(RegionToClient(ClippingRegion));
									SetFocus2View();
									if (_curGText != null)
									{
										_curGText.ReFocus();
									}
								}
								else if (cb_select.SelectedIndex == 2)
								{
									//1.判断是否填写正确，是否是数值，是否是合理范围内的数值
									if (tbfirst.Text.Trim() == "" || tbend.Text.Trim() == "")
									{
										if (Language == LanguageDef.LAN_CHS)
											MessageBox.Show(this, "请完整填写要设置的开始段和结束段", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
										else if (Language == LanguageDef.LAN_ENG)
											MessageBox.Show(this, "Please input “Start” and “End” first", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}
									// Validation order: both boxes non-blank, both pass IsFloat,
									// start within 1.._nMaxPageCnt, end within the same range,
									// start not after end. Each failure shows a message and
									// returns without changing a page or resetting the control.
									if (!IsFloat(tbfirst.Text.Trim()) || !IsFloat(tbend.Text.Trim()))
									{
										if (Language == LanguageDef.LAN_CHS)
											MessageBox.Show(this, "开始段和结束段必须为整型数值", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
										else if (Language == LanguageDef.LAN_ENG)
											MessageBox.Show(this, "Please input integer", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}
									if (Convert.ToInt32(tbfirst.Text.Trim()) <= 0 || Convert.ToInt32(tbfirst.Text.Trim()) > _nMaxPageCnt)
									{
										if (Language == LanguageDef.LAN_CHS)
											MessageBox.Show(this, "开始段超出了现有段数的范围", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
										else if (Language == LanguageDef.LAN_ENG)
											MessageBox.Show(this, "Input value out of range", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}
									if (Convert.ToInt32(tbend.Text.Trim()) <= 0 || Convert.ToInt32(tbend.Text.Trim()) > _nMaxPageCnt)
									{
										if (Language == LanguageDef.LAN_CHS)
											MessageBox.Show(this, "结束段超出了现有段数的范围", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
										else if (Language == LanguageDef.LAN_ENG)
											MessageBox.Show(this, "Input value out of range", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}
									if (Convert.ToInt32(tbfirst.Text.Trim()) > Convert.ToInt32(tbend.Text.Trim()))
									{
										if (Language == LanguageDef.LAN_CHS)
											MessageBox.Show(this, "开始段不能超过结束段", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
										else if (Language == LanguageDef.LAN_ENG)
											MessageBox.Show(this, "End value must be greater than Start value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
										return;
									}

									// Typed numbers are 1-based. The loops below run from first -
									// 1 to end - 1, so first 2 and end 4 cover indexes 1, 2 and 3.
									int first = Convert.ToInt32(tbfirst.Text.Trim());
									int end = Convert.ToInt32(tbend.Text.Trim());


									//2.判断

									for (int i = first - 1; i < end; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												if ((decimal)((GText)gBases).Width > (decimal)13 + (oNumUpDn.Value - 6) * 4)
												{
													if (Language == LanguageDef.LAN_CHS)
														MessageBox.Show(this, "部分内容超长，请调整后重试！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
													else if (Language == LanguageDef.LAN_ENG)
														MessageBox.Show(this, "Segment length exceeds limit,Please adjust and try again!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
													SetFocus2View();
													if (_curGText != null)
													{
														_curGText.ReFocus();
													}
													nudLength_Bel = false;
													oNumUpDn.Value = (int)_pgSetup.PageSize.Length;
													nudLength_Bel = true;
													return;
												}
											}
										}
									}

									//3.设置

									_pgSetup.PageSize.Length = (float)oNumUpDn.Value;
									// RefreshSelectPageSetup receives the 1-based first and end
									// exactly as typed.
									RefreshSelectPageSetup(first, end);

									//不超长执行下面操作
									Region ClippingRegion = new Region(Rectangle.Empty);

									for (int i = first - 1; i < end; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												GText gText = (GText)gBases;
												ClippingRegion.Union(((GBase)gText).GetRgn());
												if (gText.textalign == TextAlign.Center)
												{
													if (gText.isDline == true)
													{
														gText.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[0].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[0].Location.X - gText.Position.X));
														gText.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[1].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[1].Location.X - gText.Position.X));
													}
													((GBase)gText).EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.Width) / 2.0f - gText.Position.X)), 0);
												}
												else if (gText.textalign == TextAlign.Left)
												{
													if (gText.isDline == true)
													{
														gText.doublelineOffsetWidth[0] = 0;
														gText.doublelineOffsetWidth[1] = 0;
													}
													((GBase)gText).EndDrag(0, 0);
												}
												ClippingRegion.Union(((GBase)gText).GetRgn());
											}
										}
										RowItem.selectauto[i] = 0;
									}
									pnlView.Invalidate(RegionToClient(ClippingRegion));
									SetFocus2View();
									if (_curGText != null)
									{
										_curGText.ReFocus();
									}

								}
								else if (cb_select.SelectedIndex == 3)
								{

									// From _nCurrentPage to the last page inclusive. Unlike the
									// other scopes, this branch leaves RowItem.selectauto
									// unchanged.
									for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												if ((decimal)((GText)gBases).Width > (decimal)13 + (oNumUpDn.Value - 6) * 4)
												{
													if (Language == LanguageDef.LAN_CHS)
														MessageBox.Show(this, "部分内容超长，请调整后重试！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
													else if (Language == LanguageDef.LAN_ENG)
														MessageBox.Show(this, "Segment length exceeds limit,Please adjust and try again!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
													SetFocus2View();
													if (_curGText != null)
													{
														_curGText.ReFocus();
													}
													nudLength_Bel = false;
													oNumUpDn.Value = (int)_pgSetup.PageSize.Length;
													nudLength_Bel = true;
													return;
												}
											}
										}
									}


									_pgSetup.PageSize.Length = (float)oNumUpDn.Value;
									// RefreshCurrentBellowPageSetup pushes the new length to the
									// pages in this scope before they are realigned.
									RefreshCurrentBellowPageSetup();
									Region ClippingRegion = new Region(Rectangle.Empty);

									for (int i = _nCurrentPage; i < _nMaxPageCnt; i++)
									{
										GPageItem pageItem = (GPageItem)_pageItems[i];
										foreach (GBase gBases in pageItem.GraphicsItems)
										{
											if (gBases.ObjectID == ObjectIDs.objTEXT)
											{
												GText gText = (GText)gBases;
												ClippingRegion.Union(((GBase)gText).GetRgn());
												if (gText.textalign == TextAlign.Center)
												{
													if (gText.isDline == true)
													{
														gText.doublelineOffsetWidth[0] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[0].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[0].Location.X - gText.Position.X));
														gText.doublelineOffsetWidth[1] = (int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.paragraphitem[1].Width) / 2.0f + 0.5f) - gText.Position.X - (gText.paragraphitem[1].Location.X - gText.Position.X));
													}
													((GBase)gText).EndDrag((int)(pageItem.Offset.X + pageItem.AppendWidth + ((pageItem.PageSize.Width - (float)gText.Width) / 2.0f - gText.Position.X)), 0);
												}
												else if (gText.textalign == TextAlign.Left)
												{
													if (gText.isDline == true)
													{
														gText.doublelineOffsetWidth[0] = 0;
														gText.doublelineOffsetWidth[1] = 0;
													}
													((GBase)gText).EndDrag(0, 0);
												}
												ClippingRegion.Union(((GBase)gText).GetRgn());
											}
										}
									}
									pnlView.Invalidate(RegionToClient(ClippingRegion));
									SetFocus2View();
									if (_curGText != null)
									{
										_curGText.ReFocus();
									}
								}
							}));
						}
					}
					// Runs as soon as the handler is entered, without waiting for the deferred
					// work; the deferred branches invalidate their own regions.
					pnlView.Invalidate();
				}
			}


		}

		/// <summary>
		/// Returns the union of extent bounds of the non-empty texts on page nIndex. The result is
		/// an empty rectangle when the index is out of range or no text has content. Unlike
		/// GetExcludeTextRect, every text counts whether or not it lies inside the page's valid
		/// area.
		/// </summary>
		private RectangleF GetTextRect(int nIndex)
		{
			if (nIndex < 0 || nIndex >= _pageItems.Count)
			{
				return new RectangleF();
			}

			bool bFirst = true;
			RectangleF rtReturn = new RectangleF();
			foreach (GBase gBases in ((GPageItem)_pageItems[nIndex]).GraphicsItems)
			{
				// GetExtentBound yields an integer Rectangle, which widens to RectangleF when
				// merged.
				Rectangle rtTmp = new Rectangle();
				if (gBases.ObjectID == ObjectIDs.objTEXT)
				{
					GText gText = (GText)gBases;
					if (gText.Length == 0)
					{
						continue;
					}
					rtTmp = gText.GetExtentBound();

					// The first bound seeds the result, and later ones grow it to the smallest
					// rectangle holding both. For example, (0,0,10,5) and (8,2,6,6) give
					// (0,0,14,8).
					if (bFirst)
					{
						rtReturn = rtTmp;
						bFirst = false;
					}
					else
					{
						// The copy keeps the old Right and Bottom, which would shift once X and Y
						// are reassigned.
						RectangleF rtTemp = rtReturn;
						rtReturn.X = Math.Min(rtTemp.Left, rtTmp.Left);
						rtReturn.Y = Math.Min(rtTemp.Top, rtTmp.Top);
						rtReturn.Width = Math.Max(rtTemp.Right, rtTmp.Right) - rtReturn.Left;
						rtReturn.Height = Math.Max(rtTemp.Bottom, rtTmp.Bottom) - rtReturn.Top;
					}
				}
			}

			return rtReturn;
		}

		/// <summary>
		/// Returns the union of bounds of the non-text items on page nIndex. The first such item
		/// seeds the result even if it lies outside PageValidRect; later items count only if they
		/// intersect it. The result is empty when the index is out of range or the page has no
		/// non-text item.
		/// </summary>
		private RectangleF GetExcludeTextRect(int nIndex)
		{
			if (nIndex < 0 || nIndex >= _pageItems.Count)
			{
				return new RectangleF();
			}
			bool bFirst = true;
			GPageItem pageItem = ((GPageItem)_pageItems[nIndex]);
			RectangleF rtReturn = new RectangleF();
			RectangleF rtPage = pageItem.PageValidRect;
			foreach (GBase gBases in pageItem.GraphicsItems)
			{
				if (gBases.ObjectID != ObjectIDs.objTEXT)
				{
					RectangleF rtTmp = (RectangleF)gBases.GetBound();
					if (gBases.ObjectID == ObjectIDs.objVLINE)
					{
						// Vertical lines count 2.2 narrower than their reported bound.
						rtTmp.Width -= 2.2f;
					}
					if (bFirst)
					{
						rtReturn = rtTmp;
						bFirst = false;
					}
					else
					{
						if (rtPage.IntersectsWith(rtTmp))
						{
							RectangleF rtTemp = rtReturn;
							rtReturn.X = Math.Min(rtTemp.Left, rtTmp.Left);
							rtReturn.Y = Math.Min(rtTemp.Top, rtTmp.Top);
							rtReturn.Width = Math.Max(rtTemp.Right, rtTmp.Right) - rtReturn.Left;
							rtReturn.Height = Math.Max(rtTemp.Bottom, rtTmp.Bottom) - rtReturn.Top;
						}
					}
				}
			}

			return rtReturn;
		}

		/// <summary>
		/// Merges both kinds of item: non-empty texts give extent bounds, others GetBound, and
		/// vertical lines are narrowed by 2.2. Later items count only if they intersect
		/// PageValidRect. If nothing contributes, PageValidRect itself is returned rather than an
		/// empty rectangle.
		/// </summary>
		private RectangleF GetAllItemsRect(int nIndex)
		{
			if (nIndex < 0 || nIndex >= _pageItems.Count)
			{
				return new RectangleF();
			}

			bool bFirst = true;
			GPageItem pageItem = ((GPageItem)_pageItems[nIndex]);
			RectangleF rtReturn = pageItem.PageValidRect;
			RectangleF rtPage = pageItem.PageValidRect;
			foreach (GBase gBases in pageItem.GraphicsItems)
			{
				RectangleF rtTmp = new RectangleF();
				if (gBases.ObjectID == ObjectIDs.objTEXT)
				{
					GText gText = (GText)gBases;
					if (gText.Length == 0)
					{
						continue;
					}
					rtTmp = (RectangleF)gText.GetExtentBound();
				}
				else
				{
					rtTmp = (RectangleF)gBases.GetBound();
				}
				if (gBases.ObjectID == ObjectIDs.objVLINE)
				{
					rtTmp.Width -= 2.2f;
				}

				if (bFirst)
				{
					rtReturn = rtTmp;
					bFirst = false;
				}
				else
				{
					if (rtPage.IntersectsWith(rtTmp))
					{
						RectangleF rtTemp = rtReturn;
						rtReturn.X = Math.Min(rtTemp.Left, rtTmp.Left);
						rtReturn.Y = Math.Min(rtTemp.Top, rtTmp.Top);
						rtReturn.Width = Math.Max(rtTemp.Right, rtTmp.Right) - rtReturn.Left;
						rtReturn.Height = Math.Max(rtTemp.Bottom, rtTmp.Bottom) - rtReturn.Top;
					}
				}
			}

			return rtReturn;
		}

		/// <summary>
		/// 按照默认的编辑长度进行切割方案
		/// </summary>
		/// <param name="start">切割开始段数</param>
		/// <param name="end">切割结束段数</param>
		/// <returns>是否能正常切割成功</returns>
		private bool Cut_Page_Str(int start, int end)
		{
			// Only reports and asks; it changes no text. It lists pages in [start, end) holding a
			// text wider than the limit and asks for confirmation. It returns true when nothing is
			// too wide, when OK is pressed, or when Language is neither value; it returns false
			// only after Cancel, with focus handed back to the view.
			bool isFlag = true;
			// The limit is the printable length times 4. A length of 50 with margins 2 and 3 gives
			// (50 - 2 - 3) * 4 = 180.
			float maxPageLength = (float)(_pgSetup.PageSize.Length - _pgSetup.PageMargin.fLeft - _pgSetup.PageMargin.fRight) * 4;
			string str = "";
			for (int i = start; i < end; i++)
			{
				foreach (GBase gBases in ((GPageItem)_pageItems[i]).GraphicsItems)
				{
					if (gBases.ObjectID == ObjectIDs.objTEXT)
					{
						if (((GText)gBases).Width > maxPageLength)
						{
							// Page numbers are 1-based and joined by "、"; a page with several
							// too-wide texts appears once per text.
							str += (i + 1).ToString() + "、";
						}
					}
				}
			}
			if (str != "")
			{
				// Drops the trailing separator.
				str = str.Remove(str.Length - 1);
				if (Language == LanguageDef.LAN_CHS)
				{
					if (MessageBox.Show(this, str + " 段内容超长，确定则自动切断冗余内容！", "警告", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
					{
						isFlag = true;
					}
					else
					{
						SetFocus2View();
						if (_curGText != null)
						{
							_curGText.ReFocus();
						}
						isFlag = false;
					}
				}
				else if (Language == LanguageDef.LAN_ENG)
				{
					if (MessageBox.Show(this, str + " 段内容超长，确定则自动切断冗余内容！", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
					{
						isFlag = true;
					}
					else
					{
						SetFocus2View();
						if (_curGText != null)
						{
							_curGText.ReFocus();
						}
						isFlag = false;
					}
				}
			}
			return isFlag;
		}
		/// <summary>
		/// 以下函数，自动长度改变
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkAutoLength_CheckedChanged(object sender, System.EventArgs e)//自动长度复选框改变事件
		{
			// Skipped while _bInitializing is set; this handler sets that flag itself when it
			// unchecks the box from code.
			if (_bInitializing == false)
			{
				if (chkAutoLength.Checked)
				{
					// Kept so a cancelled confirmation can restore the length.
					float fPrevLength = _pgSetup.PageSize.Length;
					_pgSetup.PageSize.Length = autolen;
					// Cut_Page_Str checks every page against autolen, since _pgSetup already holds
					// that length.
					if (Cut_Page_Str(0, _nMaxPageCnt))
					{
						nudLength.Enabled = false;
						nudcbellowLength.Enabled = false;
						nudselectLength.Enabled = false;
						tbfirst.Enabled = false;
						tbend.Enabled = false;
						_pgSetup.AutoLength = true;
						for (int i = 0; i < RowItem.selectauto.Length; i++)
						{
							// Marks every page as auto length; the numeric handler clears these
							// flags for the pages it resizes.
							RowItem.selectauto[i] = 1;
						}
						for (int i = 0; i < _pageItems.Count; i++)
						{
							GPageItem item = (GPageItem)_pageItems[i];
							// Each page gets its own clone of the shared setup, so later per-page
							// changes do not reach _pgSetup or other pages.
							item.PageSetup = _pgSetup.Clone();

							foreach (GBase gBases in item.GraphicsItems)
							{
								if (gBases.ObjectID == ObjectIDs.objTEXT)
								{
									GText gText = (GText)gBases;

									// Texts take the page's new margin, offset and valid size
									// before realignment, because centring depends on the page
									// width.
									gText.PageMargin = (SizeF)item.PageMargin;
									gText.PageOffset = item.PageRect.Location;
									gText.PageValidSize = item.PageValidSize;

									if (gText.textalign == TextAlign.Center)
									{
										gText.EndDrag((int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - gText.Width) / 2.0f) - gText.Position.X), 0);
									}
									else if (gText.textalign == TextAlign.Left)
									{
										gText.EndDrag(0, 0);
									}
								}
							}
						}
						pnlView.Invalidate();
					}
					else
					{
						// On Cancel, the old length is restored and the box is unchecked with
						// _bInitializing set, so the unchecked branch does not run. The return
						// skips the final SetCurrentPage.
						_pgSetup.PageSize.Length = fPrevLength;
						_bInitializing = true;
						chkAutoLength.Checked = false;
						_bInitializing = false;
						return;
					}
				}
				else
				{
					// With auto length off, the controls are re-enabled, the shared length comes
					// from nudLength, and each page is sized to its own content below.
					nudLength.Enabled = true;
					nudcbellowLength.Enabled = true;
					nudselectLength.Enabled = true;
					tbfirst.Enabled = true;
					tbend.Enabled = true;
					_pgSetup.PageSize.Length = (float)nudLength.Value;
					_pgSetup.AutoLength = false;


					for (int i = 0; i < RowItem.selectauto.Length; i++)
					{
						RowItem.selectauto[i] = 0;
					}
					// Only the left margin is read, and it is doubled, so the fitted length
					// assumes equal left and right margins.
					float fLeft = _pgSetup.PageMargin.fLeft;//左边距离
					for (int i = 0; i < _pageItems.Count; i++)
					{
						GPageItem item = (GPageItem)_pageItems[i];

						PageSetup.PageSetupInfo pgSetup = item.PageSetup.Clone();
						pgSetup.AutoLength = false;

						// Kept so pages whose length does not change can skip realignment.
						float lengthOld = pgSetup.PageSize.Length;

						RectangleF rtEx = GetExcludeTextRect(i);
						RectangleF rtText = GetTextRect(i);
						// Fitted length is (distance from the valid left to the content's right
						// edge + 2) / 4 + both margins, capped at 100. The non-text edge is used
						// if those items reach at least as far right as the text, or if the text
						// would end before that edge when placed at the valid left. Otherwise the
						// text width is used: width 198 with fLeft 3 gives 200 / 4 + 6 = 56.
						if (rtEx.Right >= rtText.Right)
						{
							pgSetup.PageSize.Length = Math.Min(100f, (rtEx.Right - item.PageValidRect.Left + 2f) / 4 + fLeft * 2f);
						}
						else
						{
							if (item.PageValidRect.Left + rtText.Width <= rtEx.Right)
							{
								pgSetup.PageSize.Length = Math.Min(100f, (rtEx.Right - item.PageValidRect.Left + 2f) / 4 + fLeft * 2f);
							}
							else
							{
								pgSetup.PageSize.Length = Math.Min(100f, (rtText.Width + 2f) / 4 + fLeft * 2);
							}
						}
						// When both bounds have zero width, as on an empty page, the length is
						// raised to at least 20.
						if (rtEx.Width == 0 && rtText.Width == 0)
						{
							pgSetup.PageSize.Length = Math.Max(pgSetup.PageSize.Length, 20);
						}

						if (pgSetup.PageSize.Length == lengthOld)
						{
							item.PageSetup = pgSetup.Clone();
						}
						else
						{
							// A changed length is raised to nudLength.Minimum. This runs after the
							// cap of 100, so the minimum wins if it is larger.
							pgSetup.PageSize.Length = Math.Max(pgSetup.PageSize.Length, (float)(nudLength.Minimum));
							if (i == _nCurrentPage)
							{
								_bInitializing = true;
								_bInitializing = false;
							}
							item.PageSetup = pgSetup.Clone();
							foreach (GBase gBases in item.GraphicsItems)
							{
								if (gBases.ObjectID == ObjectIDs.objTEXT)
								{
									GText gText = (GText)gBases;

									gText.PageMargin = (SizeF)item.PageMargin;
									gText.PageOffset = item.PageRect.Location;
									gText.PageValidSize = item.PageValidSize;

									if (gText.textalign == TextAlign.Center)
									{
										gText.EndDrag((int)((item.Offset.X + item.AppendWidth + (item.PageSize.Width - gText.Width) / 2.0f) - gText.Position.X), 0);
									}
									else if (gText.textalign == TextAlign.Left)
									{
										gText.EndDrag(0, 0);
									}
								}
							}
						}
					}

					pnlView.Invalidate();
				}
				SetFocus2View();
				if (_curGText != null)
				{
					_curGText.ReFocus();
				}
				// Refreshes the current page after either branch.
				SetCurrentPage(_nCurrentPage);
			}
		}


		/// <summary>
		/// Stores the auto-truncation checkbox as a 1 or 0 DWORD named AutoTruncation under
		/// HKEY_LOCAL_MACHINE, creating the key if it is missing. Any exception, such as lacking
		/// write access to that hive, is swallowed, so the checkbox keeps its new state even if
		/// nothing is stored. The handler does nothing while _bInitializing is set.
		/// </summary>
		private void chkAutoTruncation_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_bInitializing)
			{
				return;
			}
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VELLEVIA\TP-E Editor", true);
				if (regKey == null)
				{
					regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\VELLEVIA\TP-E Editor", Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree);
				}
				regKey.SetValue("AutoTruncation", chkAutoTruncation.Checked ? 1 : 0);
			}
			catch
			{
			}
			// Hands keyboard focus back to the view and the current text after the click.
			SetFocus2View();
			if (_curGText != null)
			{
				_curGText.ReFocus();
			}

		}
	}
}
