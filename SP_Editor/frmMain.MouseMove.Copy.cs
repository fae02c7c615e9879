/*
 * Handles mouse movement over the drawing panel. It turns the pointer position into unzoomed,
 * scroll-adjusted coordinates and routes it by the current state: to a text item being edited, to
 * a cursor update when idle, to live previews while the left button drags, or to polygon rubber
 * lines when no button is held. Every preview follows the same pairing. It draws once at the last
 * point stored in _ptOrg to clear the earlier preview, updates _ptOrg, then draws again at the new
 * point. _ptPre holds the drag anchor, _bMouseMove records that a real move happened, and
 * _nSizeMode remembers which modifier shaped the last sizing preview so it can be cleared the same
 * way.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using MyGraphics;
using SP_Printlibrary;
using ElnoRa;
using Excel = Microsoft.Office.Interop.Excel;
using ErrorLog;
using SP_Shield.SPDATA;
using SP_Shield.SPDATA.SPDATALib;
using SP_EditorCommon;

namespace SP_Editor
{
	/// <summary>
	/// Drawing 영역 마우스 이벤트 (2005/07/23)
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// MouseMove시 처리 부분 (2005/07/23)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void pnlView_MouseMove(object sender, MouseEventArgs e)
		{
			// The ruler gets raw client coordinates, before any scroll or zoom adjustment.
			_ruler.OrientationLine = new Point(e.X, e.Y);
			// AutoScrollPosition is negative when the panel is scrolled, so subtracting it adds
			// the scroll offset. For example, with X scrolled by 100 (AutoScrollPosition.X =
			// -100), e.X = 50 becomes 150 in document space.
			MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta);
			// ptRealMouse keeps client coordinates without scroll, while e2 carries the scrolled
			// position.
			Point ptRealMouse = new Point(e.X, e.Y);

			// Zoom일때는 변하는 Mouse의 좌표 Rate
			if (_fZoom != 1.0f)
			{
				// Divides by the zoom and adds 0.5 before truncating, which rounds non-negative
				// values to the nearest unit. For example, at zoom 2.0, e.X = 101 gives 50.5 + 0.5
				// = 51.
				ptRealMouse = new Point((int)(e.X / _fZoom + 0.5f), (int)(e.Y / _fZoom + 0.5f));
				// e2 is scaled after its scroll adjustment, so it ends in unzoomed document units.
				e2 = new MouseEventArgs(e.Button, e.Clicks, (int)(e2.X / _fZoom + 0.5f), (int)(e2.Y / _fZoom + 0.5f), e.Delta);
			}

			// A text item being edited takes every move ahead of any job or button state, and
			// receives the scroll-adjusted e2.
			if (_curGText != null)
			{
				_curGText.OnMouseMove(sender, e2);
			}
			else if (e.Button == MouseButtons.None && _job == CurrentJobs.None)
			{
				// With no button held and no job active, the point is converted by PtToView so
				// SetCursor can choose the cursor for whatever lies under it.
				ptRealMouse = PtToView(ptRealMouse);
				SetCursor(ptRealMouse);
			}
			else if (e.Button == MouseButtons.Left)
			{
				// A left drag without a recorded mouse-down on this panel clears the job and
				// ignores the move.
				if (_bMouseDown == false)
				{
					CurrentJob = CurrentJobs.None;
					return;
				}
				int nDiffX = 0;
				int nDiffY = 0;

				// ptDisp is the scroll offset in unzoomed units, handed to the drag and sizing
				// draws of the items.
				Point ptDisp = this.pnlView.AutoScrollPosition;
				if (_fZoom != 1.0f)
				{
					ptDisp = new Point((int)(this.pnlView.AutoScrollPosition.X / _fZoom + 0.5f), (int)(this.pnlView.AutoScrollPosition.Y / _fZoom + 0.5f));
				}

				// The using block disposes the Graphics at the end of the switch, including when a
				// case returns early.
				using (Graphics g = this.pnlView.CreateGraphics())
				switch (_job)
				{
					case CurrentJobs.None:
						_bMouseMove = true;
						if (_curGText != null)
						{
						   _curGText.OnMouseMove(sender, e2);
						}
						break;
					case CurrentJobs.Select:
						_bMouseMove = true;
						// The first call clears the previous selection rectangle and the second
						// draws the one ending at the pointer.
						GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
						_ptOrg = ptRealMouse;
						GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
						break;
					case CurrentJobs.Move:
						// Dead zone: until the first real move, moves closer than 5 units to the
						// anchor are ignored, so a plain click does not start a drag. For example,
						// going from (10,10) to (13,13) covers about 4.24 and is skipped. Once
						// _bMouseMove is set, the threshold no longer applies.
						if (WndAPI.GetDistance(_ptPre, ptRealMouse) < 5.0 && _bMouseMove == false)
						{
							return;
						}

						_bMouseMove = true;
						// Redraws every selected item at the old offset to clear it, then at the
						// new offset after _ptOrg moves.
						nDiffX = _ptOrg.X - _ptPre.X;
						nDiffY = _ptOrg.Y - _ptPre.Y;
						foreach (GBase item in _selectedItems)
						{
							item.DrawDragging(g, ptDisp, nDiffX, nDiffY);
						}		

						_ptOrg = ptRealMouse;
						nDiffX = _ptOrg.X - _ptPre.X;
						nDiffY = _ptOrg.Y - _ptPre.Y;
						foreach (GBase item in _selectedItems)
						{
							item.DrawDragging(g, ptDisp, nDiffX, nDiffY);
						}						

						break;
					case CurrentJobs.Size:
						if (WndAPI.GetDistance(_ptPre, ptRealMouse) < 5.0 && _bMouseMove == false)
						{
							return;
						}
						
						_bMouseMove = true;
						// Sizing with Shift held. If the last preview was drawn in another mode,
						// it is first cleared with that mode's parameters, inside a
						// ForbidFirstMove/ResetFirstMove bracket. The Shift preview is then
						// cleared at the old point and drawn at the new one.
						if (IsKeyDown(Keys.ShiftKey))			//Height/Width만 변경
						{
							Size szNew = Size.Empty;
							// rc is the bound of the item that was hit, and its width and height
							// turn the drag offset into the ratios passed to MakeSameScaleCXCY.
							Rectangle rc = ((GBase)_gItems[_nHitItemIndex]).GetBound();
							if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_USUAL)
							{
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest, Keys.None);
									item.ResetFirstMove();
								}
							}
							else if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_CONTROL)
							{
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();
									// Hit tests on the inner cross lines get a proportional size
									// from MakeSameScaleCXCY. Other handles use the raw offset.
									if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
									{
										szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
										item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest);
									}
									else
									{
										item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
									}
									item.ResetFirstMove();
								}
							}
					
							// Clears the Shift preview at the old point before _ptOrg is updated.
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
								{
									szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
									item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest, _keyPressed);
								}
								else
								{
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest, Keys.None);
								}
							}

							_ptOrg = ptRealMouse;
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
								{
									szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
									item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest, _keyPressed);
								}
								else
								{
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest, Keys.None);
								}
							}
							// Records Shift as the mode of the preview now on screen, so the next
							// move can clear it correctly.
							_nSizeMode = ConstantMyGraphics.MOUSE_SIZE_SHIFT;
						}
						else if (IsKeyDown(Keys.ControlKey))	//비율을 일정하게 변경
						{
							Size szNew = Size.Empty;
							Rectangle rc = ((GBase)_gItems[_nHitItemIndex]).GetBound();
							if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_USUAL)
							{
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
									item.ResetFirstMove();
								}
							}
							else if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_SHIFT)
							{
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();
									if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
									{
										szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
										item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest, Keys.ShiftKey);
									}
									else
									{
										item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
									}
									item.ResetFirstMove();
								}
							}						
								
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
								{
									szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
									item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest);
								}
								else
								{
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
								}
							}
								
							_ptOrg = ptRealMouse;
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
								{
									szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
									item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest);
								}
								else
								{
									item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
								}
							}
							_nSizeMode = ConstantMyGraphics.MOUSE_SIZE_CONTROL;
						}
						else
						{
							// With no modifier, a preview left by Shift or Ctrl is cleared first,
							// but only if the pointer has moved since the anchor.
							if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_SHIFT && _ptOrg != _ptPre)
							{
								Size szNew = Size.Empty;
								Rectangle rc = ((GBase)_gItems[_nHitItemIndex]).GetBound();
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();
									if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
									{
										szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
										item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest, Keys.ShiftKey);
									}
									else
									{
										item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
									}
									item.ResetFirstMove();
								}
							}
							else if (_nSizeMode == ConstantMyGraphics.MOUSE_SIZE_CONTROL && _ptOrg != _ptPre)
							{
								Size szNew = Size.Empty;
								Rectangle rc = ((GBase)_gItems[_nHitItemIndex]).GetBound();
								nDiffX = _ptOrg.X - _ptPre.X;
								nDiffY = _ptOrg.Y - _ptPre.Y;
								foreach (GBase item in _selectedItems)
								{
									item.ForbidFirstMove();		//첫번째 그림 
									if (_nHitTest >= ConstantMyGraphics.HITTEST_INNERCROSSLINE1 && _nHitTest <= ConstantMyGraphics.HITTEST_INNERCROSSLINE4)
									{
										szNew = MakeSameScaleCXCY(_ptOrg, _ptPre, nDiffX * 1.0f / rc.Width, nDiffY * 1.0f / rc.Height, item.GetBound().Size, _nHitTest);
										item.DrawSizing(g, ptDisp, szNew.Width, szNew.Height, _nHitTest);
									}
									else
									{
										item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
									}
									item.ResetFirstMove();
								}
							}

							// Plain sizing uses the raw offset for every handle.
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
							}

							_ptOrg = ptRealMouse;
							nDiffX = _ptOrg.X - _ptPre.X;
							nDiffY = _ptOrg.Y - _ptPre.Y;
							foreach (GBase item in _selectedItems)
							{
								item.DrawSizing(g, ptDisp, nDiffX, nDiffY, _nHitTest);
							}
							// Returning to the usual mode means a later modifier press knows to
							// clear a plain preview.
							_nSizeMode = ConstantMyGraphics.MOUSE_SIZE_USUAL;
						}
						break;
					case CurrentJobs.Rotate:
						_bMouseMove = true;
						// The rotating cursor is set only when it is not already showing, not on
						// every move.
						if (this.pnlView.Cursor != _csrRotating)
						{
							SetCursor(14);
						}
						float angle = 0.0f;

						if (_curHitItem != null)
						{
							// The angle runs from the anchor to the old point. Without a hit item
							// it stays 0.
							angle = _curHitItem.GetRotatedAngle(_ptPre, _ptOrg);
						}
						foreach (GBase item in _selectedItems)
						{
							// Rotation previews take the raw AutoScrollPosition, not the
							// zoom-scaled ptDisp.
							item.DrawRotating(g, this.pnlView.AutoScrollPosition, angle);
						}
						
						_ptOrg = ptRealMouse;
						if (_curHitItem != null)
						{
							angle = _curHitItem.GetRotatedAngle(_ptPre, _ptOrg);
						}
						foreach (GBase item in _selectedItems)
						{
							item.DrawRotating(g, this.pnlView.AutoScrollPosition, angle);
						}
						break;
					case CurrentJobs.DrawLine:
						_bMouseMove = true;
						if (!IsKeyDown(Keys.ShiftKey))
						{
							Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
							_ptOrg = ptRealMouse;
							Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
						}
						else
						{
							// Shift snaps the line to its longer axis. For example, from (10,10)
							// to a pointer at (40,18), dx = 30 is at least dy = 8, so the end
							// becomes (40,10). A tie goes horizontal.
							nDiffX = Math.Abs(ptRealMouse.X - _ptPre.X);
							nDiffY = Math.Abs(ptRealMouse.Y - _ptPre.Y);

							Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
							if (nDiffX >= nDiffY)
							{
								_ptOrg.X = ptRealMouse.X;
								_ptOrg.Y = _ptPre.Y;
							}
							else
							{
								_ptOrg.X = _ptPre.X;
								_ptOrg.Y = ptRealMouse.Y;
							}
							Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
						}
						break;
					case CurrentJobs.Rectangle:
						{
							_bMouseMove = true;
							if (!IsKeyDown(Keys.ShiftKey))
							{
								GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
								_ptOrg = ptRealMouse;
								GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
							}
							else	//shift키가 눌러지면 정사각형으로 그린다.
							{
								// Shift forces a square. _ptOrg is set to the square's corner on
								// the pointer's side, so the next move clears exactly the square
								// drawn here. The four tests cover every direction, and a tie on
								// either axis falls into the first two.
								Rectangle rcSquare = MakeSquare(_ptPre, ptRealMouse);
								GRectangle.DrawPreview(g, _ptPre, _ptOrg, _fZoom);		//마지막 상태칠지우기
								GRectangle.DrawPreview(g, rcSquare.Location, new Point(rcSquare.Right, rcSquare.Bottom), _fZoom);	//정사각형 그리기

                                if (ptRealMouse.X >= _ptPre.X && ptRealMouse.Y >= _ptPre.Y)//오른쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Right, rcSquare.Bottom);
                                else if (ptRealMouse.X <= _ptPre.X && ptRealMouse.Y <= _ptPre.Y)//왼쪽으로 늘림
                                    _ptOrg = rcSquare.Location;
                                else if (ptRealMouse.X > _ptPre.X && ptRealMouse.Y < _ptPre.Y)//오른쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Right, rcSquare.Top);
                                else if (ptRealMouse.X < _ptPre.X && ptRealMouse.Y > _ptPre.Y)//왼쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Left, rcSquare.Bottom);
							}
						}
						break;
					case CurrentJobs.Ellipse:
						{
							_bMouseMove = true;
							if (!IsKeyDown(Keys.ShiftKey))
							{
								GEllipse.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
								_ptOrg = ptRealMouse;
								GEllipse.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
							}
							else//shift키가 눌러지면 원으로 그린다
							{
								// Shift forces a circle, built from the same square and corner
								// choice as the rectangle case.
								Rectangle rcSquare = MakeSquare(_ptPre, ptRealMouse);
								GEllipse.DrawPreview(g, _ptPre, _ptOrg, _fZoom);		//마지막 상태칠지우기
								GEllipse.DrawPreview(g, rcSquare.Location, new Point(rcSquare.Right, rcSquare.Bottom), _fZoom);	//정사각형 그리기

                                if (ptRealMouse.X >= _ptPre.X && ptRealMouse.Y >= _ptPre.Y)//오른쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Right, rcSquare.Bottom);
                                else if (ptRealMouse.X <= _ptPre.X && ptRealMouse.Y <= _ptPre.Y)//왼쪽으로 늘림
                                    _ptOrg = rcSquare.Location;
                                else if (ptRealMouse.X > _ptPre.X && ptRealMouse.Y < _ptPre.Y)//오른쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Right, rcSquare.Top);
                                else if (ptRealMouse.X < _ptPre.X && ptRealMouse.Y > _ptPre.Y)//왼쪽으로 늘림
                                    _ptOrg = new Point(rcSquare.Left, rcSquare.Bottom);
							}
						}
						break;
					case CurrentJobs.FreeLine:
						_bMouseMove = true;
						{
							// Each move appends the pointer to the free-line point list, and the
							// whole path is redrawn from that list.
							_lsPointTmp.Add(ptRealMouse);
							GFreeLine.DrawPreview(g, _lsPointTmp, _fZoom);
						}
						break;
				}
			}
			else if (CurrentJob == CurrentJobs.Polygon && _lsPointTmp.Count > 0)
			{
				// This Graphics is not in a using block and is released by the Dispose call at the
				// end of the branch.
				Graphics gPolygon = this.pnlView.CreateGraphics();

				_bMouseMove = true;
				GFreeLine.DrawPreview(gPolygon, _lsPointTmp, _fZoom);

				// _ptPre is reused as the first vertex. The line from it to the old pointer is
				// cleared, then one to the current pointer is drawn.
				_ptPre = Point.Truncate(_lsPointTmp[0]);
				Line.DrawPreview(gPolygon, _ptPre, _ptOrg, _fZoom);

				Line.DrawPreview(gPolygon, _ptPre, ptRealMouse, _fZoom);
				// The last-vertex line is drawn only when it differs from the first vertex. With
				// one vertex, a second pair would repeat the same line.
				if (_lsPointTmp.Count > 1)
				{
					_ptPre = Point.Truncate(_lsPointTmp[_lsPointTmp.Count - 1]);
					Line.DrawPreview(gPolygon, _ptPre, _ptOrg, _fZoom);
					Line.DrawPreview(gPolygon, _ptPre, ptRealMouse, _fZoom);
				}
				// Stores the pointer so the next move can clear these rubber lines.
				_ptOrg = ptRealMouse;
				gPolygon.Dispose();
			}
		}
	}
}
