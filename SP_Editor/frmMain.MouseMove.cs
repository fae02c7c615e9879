/*
 * Turns mouse movement over the drawing panel into live feedback: cursor changes while idle, and
 * outline previews while selecting, moving, resizing, rotating or drawing shapes. The handler
 * converts the mouse position for zoom and scrolling, hands the event to an active text item if
 * there is one, and otherwise branches on the pressed button and the current job. Most branches
 * draw the preview for the stored end point _ptOrg, replace it with the new point, then draw
 * again, so _ptOrg must always hold the point of the outline last drawn. _ptPre is the anchor each
 * job measures from, and _bMouseMove records that a drag has actually moved.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SPDATA;
using ElnoRa;
using MyGraphics;
using FileTypeRegist;

namespace SP_Editor {
  public partial class frmMain : Form {
    private void pnlView_MouseMove(object sender, MouseEventArgs e) {
      // The ruler guide follows the raw panel position, before any zoom or scroll correction.
      _ruler.OrientationLine = new Point(e.X, e.Y);
      // AutoScrollPosition is zero or negative once the panel scrolls, so subtracting it gives
      // document coordinates: scrolled 100 right, e.X 50 becomes 150.
      MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X - pnlView.AutoScrollPosition.X, e.Y - pnlView.AutoScrollPosition.Y, e.Delta);
      Point ptNow = new Point(e.X, e.Y);
      // Both points are divided by the zoom and rounded. At zoom 2.0, e.X 301 gives 150.5 + 0.5,
      // truncated to 151. ptNow keeps panel coordinates without the scroll offset, while me
      // carries both corrections.
      if (_fZoom != 1.0f) {
        ptNow = new Point((int)((float)e.X / _fZoom + 0.5f), (int)((float)e.Y / _fZoom + 0.5f));
        me = new MouseEventArgs(e.Button, e.Clicks, (int)((float)me.X / _fZoom + 0.5f), (int)((float)me.Y / _fZoom + 0.5f), e.Delta);
      }
      // An active text item takes every move, whatever the button or job.
      if (_curGText != null) {
        _curGText.OnMouseMove(sender, me);
        return;
      }
      // Hovering with no button and no job only updates the cursor for the point under the mouse.
      if (e.Button == MouseButtons.None && _job == CurrentJobs.None) {
        ptNow = PtToView(ptNow);
        this.SetCursor(ptNow);
        return;
      }
      switch (e.Button) {
        case MouseButtons.Left:
          // A left-button move without a recorded press ends any pending job instead of dragging.
          if (!_bMouseDown) {
            this.CurrentJob = CurrentJobs.None;
          } else {
            int nCx, nCy;
            // The scroll offset gets the same zoom scaling as the mouse point, so the drag and
            // sizing previews stay in one coordinate space.
            Point ptScrolled = pnlView.AutoScrollPosition;
            if (_fZoom != 1.0f) {
              ptScrolled.X = (int)((float)ptScrolled.X / _fZoom + 0.5f);
              ptScrolled.Y = (int)((float)ptScrolled.Y / _fZoom + 0.5f);
            }
            // The panel Graphics is disposed when the switch ends, including through the early
            // returns.
            using (Graphics gViewG = pnlView.CreateGraphics())
            switch (_job) {
              case CurrentJobs.None:
                _bMouseMove = true;
                if (_curGText != null) {
                  _curGText.OnMouseMove(sender, me);
                } else {
                  return;
                }
                break;
              case CurrentJobs.Select:
                _bMouseMove = true;
                GRectangle.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                _ptOrg = ptNow;
                GRectangle.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                break;
              case CurrentJobs.Move:
                // A move starts only after the pointer leaves a 5-unit radius around the press
                // point. Once _bMouseMove is set, the check stops applying, so small moves after
                // that still redraw.
                if (WndAPI.GetDistance(_ptPre, ptNow) < 5.0f && !_bMouseMove) return;
                else _bMouseMove = true;
                // The offset is measured from the press point, not from the last move. The old
                // offset is redrawn first, then the new one.
                nCx = _ptOrg.X - _ptPre.X;
                nCy = _ptOrg.Y - _ptPre.Y;
                foreach (GBase gb in _selectedItems) {
                  gb.DrawDragging(gViewG, ptScrolled, nCx, nCy);
                }
                _ptOrg = ptNow;
                nCx = _ptOrg.X - _ptPre.X;
                nCy = _ptOrg.Y - _ptPre.Y;
                foreach (GBase gb in _selectedItems) {
                  gb.DrawDragging(gViewG, ptScrolled, nCx, nCy);
                }
                break;
              case CurrentJobs.Size:
                if (WndAPI.GetDistance(_ptPre, ptNow) < 5.0f && !_bMouseMove) return;
                else _bMouseMove = true;
                // _nSizeMode records the modifier used by the previous move: 0 for none, 1 for
                // Shift, 2 for Control. When the modifier changes, the outline from the old mode
                // is redrawn with that mode's arguments, wrapped in ForbidFirstMove and
                // ResetFirstMove, before drawing in the new mode.
                if (this.IsKeyDown(Keys.ShiftKey)) {
                  Size size = Size.Empty;
                  // Scale factors come from the grabbed item's bounds. With width 200 and nCx 50,
                  // the X factor is 0.25. A zero width gives an infinite or NaN factor rather than
                  // an exception, because this is float division.
                  Rectangle rcHitItem = ((GBase)_gItems[_nHitItemIndex]).GetBound();
                  if (_nSizeMode == 0) {
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest, Keys.None);
                      gb.ResetFirstMove();
                    }
                  } else if (_nSizeMode == 2) {
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      // Only hit-test codes 1 to 4 go through MakeSameScaleCXCY. Every selected
                      // item is sized by the grabbed item's factors, applied to its own bound
                      // size.
                      if (1 <= _nHitTest && _nHitTest <= 4) {
                        size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                        gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest);
                      } else {
                        gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                      }
                      gb.ResetFirstMove();
                    }
                  }
                  // The Shift outline is drawn for the old end point, then for the new one, and
                  // passes _keyPressed in the scaled case.
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    if (1 <= _nHitTest && _nHitTest <= 4) {
                      size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                      gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest, _keyPressed);
                    } else {
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest, Keys.None);
                    }
                  }
                  _ptOrg = ptNow;
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    if (1 <= _nHitTest && _nHitTest <= 4) {
                      size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                      gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest, _keyPressed);
                    } else {
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest, Keys.None);
                    }
                  }
                  // Marks Shift as the mode that drew the current outline, for the next move to
                  // redraw.
                  _nSizeMode = 1;
                } else if (this.IsKeyDown(Keys.ControlKey)) {
                  Size size = Size.Empty;
                  Rectangle rcHitItem = ((GBase)_gItems[_nHitItemIndex]).GetBound();
                  if (_nSizeMode == 0) {
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                      gb.ResetFirstMove();
                    }
                  } else if (_nSizeMode == 1) {
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      if (1 <= _nHitTest && _nHitTest <= 4) {
                        size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                        gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest, Keys.ShiftKey);
                      } else {
                        gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                      }
                      gb.ResetFirstMove();
                    }
                  }
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    if (1 <= _nHitTest && _nHitTest <= 4) {
                      size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                      gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest);
                    } else {
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                    }
                  }
                  _ptOrg = ptNow;
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    if (1 <= _nHitTest && _nHitTest <= 4) {
                      size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                      gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest);
                    } else {
                      gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                    }
                  }
                  // Marks Control as the mode that drew the current outline.
                  _nSizeMode = 2;
                } else {
                  // With no modifier, a leftover Shift or Control outline is redrawn before
                  // switching to the plain offset. The check against _ptPre skips this when no
                  // offset has built up.
                  if (_nSizeMode == 1 && _ptOrg != _ptPre) {
                    Size size = Size.Empty;
                    Rectangle rcHitItem = ((GBase)_gItems[_nHitItemIndex]).GetBound();
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      if (1 <= _nHitTest && _nHitTest <= 4) {
                        size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                        gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest, Keys.ShiftKey);
                      } else {
                        gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                      }
                      gb.ResetFirstMove();
                    }
                  } else if (_nSizeMode == 2 && _ptOrg != _ptPre) {
                    Size size = Size.Empty;
                    Rectangle rcHitItem = ((GBase)_gItems[_nHitItemIndex]).GetBound();
                    nCx = _ptOrg.X - _ptPre.X;
                    nCy = _ptOrg.Y - _ptPre.Y;
                    foreach (GBase gb in _selectedItems) {
                      gb.ForbidFirstMove();
                      if (1 <= _nHitTest && _nHitTest <= 4) {
                        size = MakeSameScaleCXCY(_ptOrg, _ptPre, nCx * 1.0f / rcHitItem.Width, nCy * 1.0f / rcHitItem.Height, gb.GetBound().Size, _nHitTest);
                        gb.DrawSizing(gViewG, ptScrolled, size.Width, size.Height, _nHitTest);
                      } else {
                        gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                      }
                      gb.ResetFirstMove();
                    }
                  }
                  // The plain outline uses the unscaled offset for every hit-test code.
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                  }
                  _ptOrg = ptNow;
                  nCx = _ptOrg.X - _ptPre.X;
                  nCy = _ptOrg.Y - _ptPre.Y;
                  foreach (GBase gb in _selectedItems) {
                    gb.DrawSizing(gViewG, ptScrolled, nCx, nCy, _nHitTest);
                  }
                  _nSizeMode = 0;
                }
                break;
              // The cursor is changed only if it is not already the rotating cursor, so repeated
              // moves do not reset it.
              case CurrentJobs.Rotate:
                _bMouseMove = true;
                if (pnlView.Cursor != _csrRotating) SetCursor(14);
                float fAngle = 0.0f;
                // The angle stays 0 if no item was hit. Rotation previews pass the panel's
                // unscaled AutoScrollPosition rather than ptScrolled.
                if (_curHitItem != null) {
                  fAngle = _curHitItem.GetRotatedAngle(_ptPre, _ptOrg);
                }
                foreach (GBase gb in _selectedItems) {
                  gb.DrawRotating(gViewG, pnlView.AutoScrollPosition, fAngle);
                }
                _ptOrg = ptNow;
                if (_curHitItem != null) {
                  fAngle = _curHitItem.GetRotatedAngle(_ptPre, _ptOrg);
                }
                foreach (GBase gb in _selectedItems) {
                  gb.DrawRotating(gViewG, pnlView.AutoScrollPosition, fAngle);
                }
                break;
              case CurrentJobs.DrawLine:
                _bMouseMove = true;
                // Without Shift, the line end follows the mouse freely.
                if (!this.IsKeyDown(Keys.ShiftKey)) {
                  Line.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  _ptOrg = ptNow;
                  Line.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                } else {
                  // Shift locks the line along the axis with the larger gap, and ties go
                  // horizontal. With anchor (10,10) and mouse (40,25), gapX 30 is at least gapY
                  // 15, so the end becomes (40,10).
                  int nGapX = Math.Abs(ptNow.X - _ptPre.X);
                  int nGapY = Math.Abs(ptNow.Y - _ptPre.Y);
                  Line.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  if (nGapX >= nGapY) {
                    _ptOrg.X = ptNow.X;
                    _ptOrg.Y = _ptPre.Y;
                  } else {
                    _ptOrg.X = _ptPre.X;
                    _ptOrg.Y = ptNow.Y;
                  }
                  Line.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                }
                break;
              case CurrentJobs.Rectangle:
                _bMouseMove = true;
                if (!this.IsKeyDown(Keys.ShiftKey)) {
                  GRectangle.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  _ptOrg = ptNow;
                  GRectangle.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                } else {
                  // Shift turns the box into a square from MakeSquare. The old outline is redrawn
                  // from _ptPre and the new one is drawn from the square's corners.
                  Rectangle rc = MakeSquare(_ptPre, ptNow);
                  GRectangle.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  GRectangle.DrawPreview(gViewG, rc.Location, new Point(rc.Right, rc.Bottom), _fZoom);
                  // _ptOrg becomes the square corner on the mouse's side of the anchor. Points on
                  // the anchor's row or column fall into the first two tests, so one branch always
                  // matches.
                  if (ptNow.X >= _ptPre.X && ptNow.Y >= _ptPre.Y) {
                    _ptOrg = new Point(rc.Right, rc.Bottom);
                  } else if (ptNow.X <= _ptPre.X && ptNow.Y <= _ptPre.Y) {
                    _ptOrg = rc.Location;
                  } else if (ptNow.X > _ptPre.X && ptNow.Y < _ptPre.Y) {
                    _ptOrg = new Point(rc.Right, rc.Top);
                  } else if (ptNow.X < _ptPre.X && ptNow.Y > _ptPre.Y) {
                    _ptOrg = new Point(rc.Left, rc.Bottom);
                  }
                }
                break;
              case CurrentJobs.Ellipse:
                _bMouseMove = true;
                if (!this.IsKeyDown(Keys.ShiftKey)) {
                  GEllipse.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  _ptOrg = ptNow;
                  GEllipse.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                } else {
                  // Same square constraint and corner choice as the rectangle branch, applied to
                  // the ellipse outline.
                  Rectangle rc = MakeSquare(_ptPre, ptNow);
                  GEllipse.DrawPreview(gViewG, _ptPre, _ptOrg, _fZoom);
                  GEllipse.DrawPreview(gViewG, rc.Location, new Point(rc.Right, rc.Bottom), _fZoom);
                  if (ptNow.X >= _ptPre.X && ptNow.Y >= _ptPre.Y) {
                    _ptOrg = new Point(rc.Right, rc.Bottom);
                  } else if (ptNow.X <= _ptPre.X && ptNow.Y <= _ptPre.Y) {
                    _ptOrg = rc.Location;
                  } else if (ptNow.X > _ptPre.X && ptNow.Y < _ptPre.Y) {
                    _ptOrg = new Point(rc.Right, rc.Top);
                  } else if (ptNow.X < _ptPre.X && ptNow.Y > _ptPre.Y) {
                    _ptOrg = new Point(rc.Left, rc.Bottom);
                  }
                }
                break;
              case CurrentJobs.FreeLine:
                _bMouseMove = true;
                // Each move adds a point to the stroke, and the whole list is drawn each time.
                _lsPointTmp.Add(ptNow);
                GFreeLine.DrawPreview(gViewG, _lsPointTmp, _fZoom);
                break;
              // Polygon vertices are handled in the no-button branch below, so a left drag does
              // nothing here.
              case CurrentJobs.Polygon:
                break;
            }
          }
          break;
        // Reached on moves with no button while a job is active, or with any other button.
        default:
          // While a polygon has vertices, rubber-band lines from the first and last vertices
          // follow the mouse.
          if (this.CurrentJob == CurrentJobs.Polygon && _lsPointTmp.Count > 0) {
            // This Graphics is disposed by the explicit call at the end of the block, not by a
            // using.
            Graphics g = pnlView.CreateGraphics();
            _bMouseMove = true;
            GFreeLine.DrawPreview(g, _lsPointTmp, _fZoom);
            // _ptPre is overwritten with a vertex here. Point.Truncate drops any fraction of the
            // stored coordinates.
            _ptPre = Point.Truncate(_lsPointTmp[0]);
            // For each vertex, the line to the old _ptOrg is redrawn before the line to the mouse
            // is drawn.
            Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
            Line.DrawPreview(g, _ptPre, ptNow, _fZoom);
            // With one vertex the first and last are the same point, so the second pair of lines
            // is skipped.
            if (_lsPointTmp.Count > 1) {
              _ptPre = Point.Truncate(_lsPointTmp[_lsPointTmp.Count - 1]);
              Line.DrawPreview(g, _ptPre, _ptOrg, _fZoom);
              Line.DrawPreview(g, _ptPre, ptNow, _fZoom);
            }
            // Stores the mouse point, so the next move redraws these lines from it.
            _ptOrg = ptNow;
            g.Dispose();
          }
          break;
      }
    }
  }
}
