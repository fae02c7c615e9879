/*
 * Manages the main editor form's text box, page outlines and page switching. CreateText and
 * CreateText_Num either resume editing of the first text item on a page or build a new one placed
 * from the page's offset and margins, wiring its font, selection, undo and scroll callbacks back
 * into the form. CreatePagePaths fills _lsPagePaths and _lsPrintAreaPaths, which ShowPageSetup
 * later paints together with the dashed print area and a direction mark. SetCurrentPage ends
 * editing on the old page, swaps _gItems and _pgSetup to the chosen page, then calls CreateText to
 * open a text box there. LoadDefult sizes the static per-page tables held by GText and RowItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using FileTypeRegist;
using MyGraphics;
using PageSetup;
using PrintSetup;
using SPDATA;
using ElnoRa;


namespace SP_Editor
{
	public partial class frmMain : Form
	{
		#region initialization

		/// <summary>创建文本框</summary>
		/// <param name="isRetVertical">设为真时获取竖排设置（只在读取记录表时有效）</param>
		/// <param name="retVType">获取竖排的类型（只在读取记录表时有效）</param>
		private void CreateText( bool isRetVertical, VerticalTextType retVType )
		{
			// Only the first text item in the current page's _gItems is used. When one exists it
			// is reopened for editing and the vertical-text arguments are ignored, so
			// isRetVertical and retVType only reach a newly created box.
			bool bCreated = false;
			
			foreach ( GBase t in _gItems )
			{
				if ( t.ObjectID == ObjectIDs.Text )
				{
					_curGText = (GText)t;
					bCreated = true;
					break;
				}
			}

			// For a new box the font size is capped first. If GetMaxFontSize throws, its message
			// is shown and no box is created, leaving _curGText unchanged.
			if ( !bCreated )
			{
				TFont font = CurrentFont();
				try
				{
					font.FontSize = Math.Min( font.FontSize, 
						GetMaxFontSize( GetRowCountSet(), (int)_pgSetup.PageSize.Width) );
				}
				catch ( Exception ex )
				{
					MessageBox.Show( ex.Message );
					return;
				}

				GPageItem pageItem = 
					(GPageItem)_pageItems[_nCurrentPage];
				// The anchor is the horizontal middle of the page (page X offset plus AppendWidth
				// plus half the width) and a Y from the top margin scaled by four, rounded by
				// adding 0.5 before the int cast. PtToView then maps it into view coordinates.
				Point ptNew = new Point( 
					(int)(pageItem.Offset.X + pageItem.AppendWidth + pageItem.PageSize.Width / 2f),
					(int)(pageItem.Offset.Y + _pgSetup.PageMargin.fTop * 4f + 0.5f));

                // The single-line tool selects maxfontsize in the size combo and builds a default
                // GText; otherwise 10 is selected and the constructor gets 2. If the value is not
                // in _lstFloatFontSize, IndexOf yields -1 and the combo ends with no selection.
                // _bInitializing is true only while the combo is set from code.
                if (tsbToolsText.Checked)
                {
                    _bInitializing = true;
                    tsbTextFontSizeCmb.SelectedIndex =
                        _lstFloatFontSize.IndexOf(
                            maxfontsize);
                    _bInitializing = false;                   
                    _curGText = new GText(this.pnlView, PtToView(ptNew), font);
                }
                else
                {
                    _bInitializing = true;
                    tsbTextFontSizeCmb.SelectedIndex =
                        _lstFloatFontSize.IndexOf(10);
                    _bInitializing = false;                    
                    _curGText = new GText(this.pnlView, PtToView(ptNew), font, 2);
                }

				// The left-align offset below reads PageOffset, PageMargin and PageValidSize, so
				// these are assigned before the alignment step.
				_curGText.Language = Language;
				_curGText.PageOffset = new PointF(
					pageItem.Offset.X + pageItem.AppendWidth, 
					pageItem.Offset.Y);
				_curGText.PageValidSize = (SizeF)pageItem.PageSetup.GetRealPageSeizeInPoint();
				_curGText.PageMargin = (SizeF)pageItem.PageMargin;
				_curGText.BeginEdit(0, 0);
				_curGText.Zoom(_fZoom);
				_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
				_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
				_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
				_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);

				// Centred text is positioned by CenterCenter. Left-aligned text has both
				// double-line offsets reset to zero and is dragged vertically by the rounded
				// result of page Y offset plus margin height plus half of (PageValidSize.Height
				// minus Height) minus Position.Y. Example: 100 + 20 + (800 - 600) / 2 - 150 gives
				// EndDrag(0, 70).
				if (_curGText.textalign == TextAlign.center)
				{
					_curGText.CenterCenter();
				}
				else if (_curGText.textalign == TextAlign.left)
				{
					if (_curGText.isDline)
					{
						_curGText.doublelineOffsetWidth[0] = 0;
						_curGText.doublelineOffsetWidth[1] = 0;
					}
					_curGText.EndDrag(0, (int)(_curGText.PageOffset.Y + _curGText.PageMargin.Height + (_curGText.PageValidSize.Height - Height) / 2 - _curGText.Position.Y + 0.5f));
				}

				// Cut and copy are turned off and paste follows CanPaste for the fresh box.
				SetCutCopyPasteState( false, false, CanPaste(), 0x04 );

				// The box joins the page's item list before its region is repainted and its font
				// is pushed to the toolbar through GText_FontCallBack.
				_gItems.Add( _curGText );
				this.pnlView.Invalidate( RegionToClient( _curGText.GetRgn() ) );
                GText_FontCallBack(_curGText.CurrentFont);

				RealignText();
				// The vertical settings are stored only after RealignText has run.
				_curGText._bVerticalText = isRetVertical;
				_curGText._verticalType = retVType;
			}
			else
			{
				// For a reopened box the caret goes to column 0 of the last row, and zoom and the
				// four callbacks are set again so the box follows the current zoom and reports to
				// this form.
				_curGText.BeginEdit( _curGText.RowCount - 1, 0 );
				_curGText.Zoom( _fZoom );
				_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
				_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
				_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
				_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);

				SetCutCopyPasteState( false, false, CanPaste(), 0x04 );

				_bInitializing = true;
				// One row checks the single-line tool and any other row count checks the two-line
				// tool, so the toolbar matches the reopened box.
				if (_curGText.RowCount == 1)
				{
					tsbToolsText.Checked = true;
					tsbToolsDLText.Checked = false;
				}
				else
				{
					tsbToolsText.Checked = false;
					tsbToolsDLText.Checked = true;
				}
				_bInitializing = false;
				GText_FontCallBack(_curGText.CurrentFont);
			}
		}

		/// <summary>在指定页创建文本框</summary>
		/// <param name="index">页的索引</param>
		private void CreateText_Num( int index )
		{
			// Same flow as CreateText, but a new box is placed on the page at index rather than
			// the current page and no vertical-text setting is applied. An existing text item in
			// _gItems is reopened whatever index is.
			bool bCreated = false;

			foreach ( GBase t in _gItems )
			{
				if ( t.ObjectID == ObjectIDs.Text )
				{
					_curGText = (GText)t;
					bCreated = true;
					break;
				}
			}

			if ( bCreated )
			{
				_curGText.BeginEdit( _curGText.RowCount - 1, 0 );
				_curGText.Zoom( _fZoom );
				_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
				_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
				_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
				_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);

				SetCutCopyPasteState( false, false, CanPaste(), 0x04 );

				_bInitializing = true;
				// The two-line tool is always set to the opposite of the single-line tool.
				tsbToolsText.Checked = (_curGText.RowCount == 1);
				tsbToolsDLText.Checked = !tsbToolsText.Checked;
				_bInitializing = false;
				GText_FontCallBack(_curGText.CurrentFont);
				return;
			}

			TFont newFont = CurrentFont();
			try
			{
				newFont.FontSize = Math.Min( newFont.FontSize,
					GetMaxFontSize( GetRowCountSet(), (int)_pgSetup.PageSize.Width ) );
			}
			catch ( Exception ex )
			{
				MessageBox.Show( ex.Message );
				return;
			}

			// The start point uses the target page's offset, AppendWidth and width but the top
			// margin from _pgSetup, rounded as in CreateText.
			GPageItem targetPage = (GPageItem)_pageItems[index];
			Point ptStart = new Point(
				(int)(targetPage.Offset.X + targetPage.AppendWidth + targetPage.PageSize.Width / 2f),
				(int)(targetPage.Offset.Y + _pgSetup.PageMargin.fTop * 4f + 0.5f));

			// Here _bInitializing covers only the combo assignment and is cleared in each branch
			// before the GText is built.
			_bInitializing = true;
			if (tsbToolsText.Checked)
			{
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(maxfontsize);
				_bInitializing = false;
				_curGText = new GText(this.pnlView, PtToView(ptStart), newFont);
			}
			else
			{
				tsbTextFontSizeCmb.SelectedIndex = _lstFloatFontSize.IndexOf(10f);
				_bInitializing = false;
				_curGText = new GText(this.pnlView, PtToView(ptStart), newFont, 2);
			}

			_curGText.Language = Language;
			_curGText.PageOffset = new PointF(
				targetPage.Offset.X + targetPage.AppendWidth,
				targetPage.Offset.Y);
			_curGText.PageValidSize = (SizeF)targetPage.PageSetup.GetRealPageSeizeInPoint();
			_curGText.PageMargin = (SizeF)targetPage.PageMargin;
			_curGText.BeginEdit(0, 0);
			_curGText.Zoom(_fZoom);
			_curGText.FontCallBack = new FontCallBackHandler(GText_FontCallBack);
			_curGText.SelectionChangedCallBack = new SelectionChangedCallBackHandler(GText_TextSelectionChangedCallBack);
			_curGText.UndoRedoCallBack = new UndoRedoCallBackHandler(GText_UndoRedoCallBack);
			_curGText.ScrollCallBack = new ScrollHandler(GText_ScrollCallBack);

			if (_curGText.textalign == TextAlign.center)
			{
				_curGText.CenterCenter();
			}
			else if (_curGText.textalign == TextAlign.left)
			{
				if (_curGText.isDline)
				{
					_curGText.doublelineOffsetWidth[0] = 0;
					_curGText.doublelineOffsetWidth[1] = 0;
				}
				// Same vertical offset as in CreateText's left-align case, held in fOffsetY and
				// rounded by adding 0.5 before the int cast.
				float fOffsetY = _curGText.PageOffset.Y + _curGText.PageMargin.Height
					+ (_curGText.PageValidSize.Height - Height) / 2f - _curGText.Position.Y;
				_curGText.EndDrag(0, (int)(fOffsetY + 0.5f));
			}

			SetCutCopyPasteState( false, false, CanPaste(), 0x04 );

			_gItems.Add( _curGText );
			this.pnlView.Invalidate( RegionToClient( _curGText.GetRgn() ) );
			GText_FontCallBack(_curGText.CurrentFont);

			RealignText();
		}

		/// <summary>
		/// Reads the maximum page count and the auto-truncation option from a LocalMachine registry
		/// key. A missing key skips both reads, and any exception during opening or conversion sets
		/// the count to 10.
		/// </summary>
		private void LoadDefult()
		{
			try
			{
				Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( "SOFTWARE\\VELLEVIA\\TP-E Editor" );
				if ( regKey != null )
				{
					_nMaxPageCnt = Convert.ToInt32(regKey.GetValue( "MaxPageCnt" ) );
					chkAutoTruncation.Checked = Convert.ToBoolean(regKey.GetValue("AutoTruncation"));
				}
			}
			catch
			{
				_nMaxPageCnt = 10;
			}
			_nMaxPageCnt = 10;
			
            // The static per-page tables on RowItem and GText are rebuilt with _nMaxPageCnt slots
            // and are shared by every instance; selectauto, DigitTypeRecord and nupcountvalue
            // start at 0.
            RowItem.selectauto = null;

            RowItem.selectauto = new int[_nMaxPageCnt];
            Array.Clear(RowItem.selectauto, 0, RowItem.selectauto.Length);
			GText.repeat_record = null;
			GText.repeat_record = new int[_nMaxPageCnt];
			// Every repeat_record slot starts at 1 rather than 0.
			for (int i = 0; i < _nMaxPageCnt; i++)
			{
				GText.repeat_record[i] = 1;
			}
			GText.DigitTypeRecord=null;
			GText.DigitTypeRecord = new int[_nMaxPageCnt];
			for (int i = 0; i < _nMaxPageCnt; i++)
				GText.DigitTypeRecord[i] = 0;
            GText.InsertZeroNum = null;
            GText.InsertZeroNum = new List<ArrayList>();
            // Each InsertZeroNum entry is its own ArrayList holding two zeros, so changing one
            // page's pair does not affect another page.
            for (int i = 0; i < _nMaxPageCnt; i++)
            {
                ArrayList insertZeroInfo = new ArrayList();
                insertZeroInfo.Add(0);
                insertZeroInfo.Add(0);
                GText.InsertZeroNum.Add(insertZeroInfo);
            }

            GText.nupcountvalue = null;
			GText.nupcountvalue = new int[_nMaxPageCnt];
			for (int i = 0; i < _nMaxPageCnt; i++)
				GText.nupcountvalue[i] = 0;
			this.InitRecordFont();

			_bInitializing = true;
			_bInitializing = false;
		}

		/// <summary>
		/// Loads eight cursors from resources embedded in this form's assembly, looked up under the
		/// namespace of frmMain's type. The first load that fails stops the rest; its message goes
		/// to the console and the remaining cursor fields keep their previous values.
		/// </summary>
		private void LoadCursor()
		{
			try
			{
				_csrNone = new Cursor( GetType(), "res.csrNone.cur" );
				_csrMove = new Cursor( GetType(), "res.csrMove.cur" );
				_csrRotate = new Cursor( GetType(), "res.csrRotate.cur" );
				_csrRotating = new Cursor( GetType(), "res.csrRotating.cur" );
				_csrCell = new Cursor( GetType(), "res.csrCell.cur" );
				_csrRow = new Cursor( GetType(), "res.csrRow.cur" );
				_csrColumn = new Cursor( GetType(), "res.csrColumn.cur" );
				_csrDrag = new Cursor( GetType(), "res.csrDrag.cur" );
			}
			catch ( System.Exception x )
			{
				Console.WriteLine( x.Message );
			}
		}

		/// <summary>
		/// 注册文档文件类型
		/// </summary>
		private void CheckFileTypeRegInfo()
		{
			// Any exception is caught and ignored, so a failed registration produces no error.
			try
			{
				// Nothing is written when the extension is already registered and points at this
				// exact executable path.
				string exeDir = Application.ExecutablePath;
				if ( FileTypeRegister.FileTypeRegistered( FILE_EXTERNSION ) &&
					FileTypeRegister.GetFileTypeRegInfo( FILE_EXTERNSION ).FileExePath == exeDir )
				{
					return;
				}

				// The path is split at its last backslash. docico.ico beside the executable
				// becomes the document icon when it exists; otherwise an empty icon path is
				// passed.
				int nPos = exeDir.LastIndexOf( "\\" );
				string exeName = Application.ExecutablePath.Substring( nPos + 1 );
				exeDir = exeDir.Substring( 0, nPos );

				FileTypeInfo typeInfo = null;
				if ( !File.Exists( exeDir + "\\docico.ico" ) )
				{
					typeInfo = new FileTypeInfo( "", exeDir + "\\" + exeName );
				}
				else
				{
					typeInfo = new FileTypeInfo( exeDir + "\\docico.ico", exeDir + "\\" + exeName );
				}
				FileTypeRegister.RegisterFileType( typeInfo );
			}
			catch
			{
			}
		}

		/// <summary>
		/// フォント存在確認  
		/// </summary> 
		private bool CheckFont()
		{
			// Returns true only when all four named families are among the installed font
			// families, compared by exact string equality, and stops at the first missing name.
			FontFamily[] pff = FontFamily.Families;
			List<string> fontNamelist = new List<string>();
			foreach (FontFamily ff in pff)
			{
				fontNamelist.Add(ff.Name);
			}

			if (fontNamelist.IndexOf("SP Face 1") == -1)
			{
				return false;
			}
			if (fontNamelist.IndexOf("SP Face 2") == -1)
			{
				return false;
			}
			if (fontNamelist.IndexOf("SP Face 3") == -1)
			{
				return false;
			}
			if (fontNamelist.IndexOf("SP Face 4") == -1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 焦点移动到视图
		/// </summary>
		private void SetFocus2View()
		{
			ActiveControl = pnlView;
		}

		/// <summary>
		/// GetKeyState sets the high-order bit, 0x8000, while the key is held, so masking it tests
		/// the current down state and ignores the low toggle bit. The Keys overload forwards the
		/// same virtual-key code.
		/// </summary>
		public bool IsKeyDown( int key )
		{
            return (WndAPI.GetKeyState(key) & 0x8000) != 0;
		}

		public bool IsKeyDown( Keys key )
		{
			return (WndAPI.GetKeyState((int)key) & 0x8000) != 0;
		}

		#endregion initialization


		#region page print area and subpage

		private void InvalidateView( Region rgn )
		{
			pnlView.Invalidate( RegionToClient( rgn ) );
		}

		/// <summary>根据 Rectangle 创建 GraphicsPath</summary>
		/// <param name="rect">表示矩形的 Rectangle</param>
		private GraphicsPath CreateRoundRectPath( RectangleF rect, SizeF szEllipse )
		{
			// The corner ellipse is clamped to the rectangle's size. The outline then runs
			// clockwise: top edge, top-right arc from 270 degrees, right edge, bottom-right arc
			// from 0, bottom edge, bottom-left arc from 90, left edge, top-left arc from 180, each
			// arc sweeping 90 degrees. Example: a 100 x 50 rectangle with a 20 x 20 ellipse gets a
			// top edge from Left + 10 to Right - 10.
			if ( szEllipse.Width > rect.Width )
			{
				szEllipse.Width = rect.Width;
			}

			if ( szEllipse.Height > rect.Height )
			{
				szEllipse.Height = rect.Height;
			}

			GraphicsPath path = new GraphicsPath();
			path.StartFigure();
			path.AddLine( new PointF(rect.Left + szEllipse.Width / 2, rect.Top), new PointF(rect.Right - szEllipse.Width / 2, rect.Top) );
			path.AddArc( new RectangleF( rect.Right - szEllipse.Width, rect.Top, 
				szEllipse.Width, szEllipse.Height ), 270, 90 );

			path.AddLine( new PointF(rect.Right, rect.Top + szEllipse.Height / 2), new PointF(rect.Right, rect.Bottom - szEllipse.Height / 2) );
			path.AddArc( new RectangleF( rect.Right - szEllipse.Width, rect.Bottom - szEllipse.Height, 
				szEllipse.Width, szEllipse.Height ), 0, 90 );

			path.AddLine( new PointF(rect.Right - szEllipse.Width / 2, rect.Bottom), new PointF(rect.Left + szEllipse.Width / 2, rect.Bottom) );
			path.AddArc( new RectangleF( rect.Left, rect.Bottom - szEllipse.Height, 
				szEllipse.Width, szEllipse.Height ), 90, 90 );

			path.AddLine( new PointF(rect.Left, rect.Bottom - szEllipse.Height / 2), new PointF(rect.Left, rect.Top + szEllipse.Height / 2) );
			path.AddArc( new RectangleF( rect.Location, szEllipse ), 180, 90 );

			return path;
		}

		/// <summary>根据 Rectangle 创建 GraphicsPath</summary>
		/// <param name="rf">表示矩形的 Rectangle</param>
		private GraphicsPath CreateGraphicsPath( RectangleF rf )
		{
			GraphicsPath path = new GraphicsPath();

			path.AddRectangle( rf );

			path.CloseFigure();

			return path;
		}

		/// <summary>根据两点创建直线的 GraphicsPath</summary>
		/// <param name="pf1">起点</param>
		/// <param name="pf2">终点</param>
		private GraphicsPath CreateGraphicsPath( PointF pf1, PointF pf2 )
		{
			GraphicsPath path = new GraphicsPath();

			path.AddLine( pf1, pf2 );

			return path;
		}

		/// <summary>
		/// Rebuilds both path lists from scratch. _lsPagePaths gets a single outline of the full
		/// page at _ptMargin. Page sizes and offsets come from pgSetup, while the subpage flags,
		/// count and locations come from _pgSetup.
		/// </summary>
		private void CreatePagePaths( PageSetupInfo pgSetup )
		{
			_lsPagePaths.Clear();
			_lsPagePaths.TrimExcess();

			SizeF pageSize = pgSetup.GetPageSeizeInPoint();
			_lsPagePaths.Add( CreateGraphicsPath( new RectangleF( _ptMargin, pageSize ) ) );

			_lsPrintAreaPaths.Clear();
			_lsPrintAreaPaths.TrimExcess();

			// With united subpages and a positive UnitedWidth, the print area is one real-page
			// rectangle. Each subpage from index 1 adds a pair of lines UnitedWidth * 4 apart, and
			// the method returns here so no subpage rectangles are added.
			if ( _pgSetup.UniteSubPages && _pgSetup.UnitedWidth > 0f )
			{
				float fUnitedWidth = _pgSetup.UnitedWidth * 4f;
				PointF ptLocation = pgSetup.GetOffsetInPoint();
				ptLocation.X += _ptMargin.X;
				ptLocation.Y += _ptMargin.Y;
				SizeF realPageSize = pgSetup.GetRealPageSeizeInPoint();
				_lsPrintAreaPaths.Add( CreateGraphicsPath( new RectangleF( ptLocation, realPageSize ) ) );

				if ( _pgSetup.PageDirection )
				{
					for ( int i = 1; i < _pgSetup.SubPageCount; i++ )
					{
						ptLocation = _pgSetup.GetSubPageLocation( i );
						ptLocation.X += _ptMargin.X;
						ptLocation.Y += _ptMargin.Y;
						_lsPrintAreaPaths.Add( CreateGraphicsPath( ptLocation, new PointF( ptLocation.X + realPageSize.Width, ptLocation.Y ) ) );
						ptLocation.Y += fUnitedWidth;
						_lsPrintAreaPaths.Add( CreateGraphicsPath( ptLocation, new PointF( ptLocation.X + realPageSize.Width, ptLocation.Y ) ) );
					}
				}
				else
				{
					for ( int i = 1; i < _pgSetup.SubPageCount; i++ )
					{
						ptLocation = _pgSetup.GetSubPageLocation( i );
						ptLocation.X += _ptMargin.X;
						ptLocation.Y += _ptMargin.Y;
						_lsPrintAreaPaths.Add( CreateGraphicsPath( ptLocation, new PointF( ptLocation.X, ptLocation.Y + realPageSize.Height ) ) );
						ptLocation.X += fUnitedWidth;
						_lsPrintAreaPaths.Add( CreateGraphicsPath( ptLocation, new PointF( ptLocation.X, ptLocation.Y + realPageSize.Height ) ) );
					}
				}
				return;
			}

			// A single subpage uses the real page rectangle at the page offset. Otherwise each
			// subpage adds a rectangle of GetSubPageValidSize at its location, shifted by
			// _ptMargin.
			if ( _pgSetup.SubPageCount == 1 )
			{
				PointF ptOffset = pgSetup.GetOffsetInPoint();
				ptOffset.X += _ptMargin.X;
				ptOffset.Y += _ptMargin.Y;
				_lsPrintAreaPaths.Add( CreateGraphicsPath( new RectangleF( ptOffset, pgSetup.GetRealPageSeizeInPoint() ) ) );
				return;
			}

			SizeF subPageSize = _pgSetup.GetSubPageValidSize();
			for ( int i = 0; i < _pgSetup.SubPageCount; i++ )
			{
				RectangleF rf = new RectangleF( _pgSetup.GetSubPageLocation( i ), subPageSize );
				rf.X += _ptMargin.X;
				rf.Y += _ptMargin.Y;
				_lsPrintAreaPaths.Add( CreateGraphicsPath( rf ) );
			}
		}

		/// <summary>
		/// Builds one background per subpage, all with the same valid size, each placed at its
		/// subpage location shifted by _ptMargin.
		/// </summary>
		private List<GBackground> CreateBackground( PageSetupInfo pgSetup )
		{
			SizeF subPageSize = pgSetup.GetSubPageValidSize();
			List<GBackground> lsBackgrounds = new List<GBackground>();

			for ( int i = 0; i < pgSetup.SubPageCount; i++ )
			{
				GBackground pgBackground = new GBackground();
				pgBackground.Location = pgSetup.GetSubPageLocation( i );
				pgBackground.X += _ptMargin.X;
				pgBackground.Y += _ptMargin.Y;
				pgBackground.Size = subPageSize;
				lsBackgrounds.Add( pgBackground );
			}

			return lsBackgrounds;
		}
        /// <summary>
        /// 描画页面、印刷区域和方向标记
        /// </summary>
		private void ShowPageSetup( Graphics graphics )
		{			
			// Anti-aliasing is on only for the page outlines, and the previous mode is restored
			// before the print area and mark are drawn. Only the first path, the full page, is
			// filled white; each path gets a black outline. ShowDirectionMark always gets true
			// here, so the horizontal mark is shown.
			SmoothingMode sm = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			GraphicsPath path = null;
			for ( int i = 0; i < _lsPagePaths.Count; i++ )
			{
				path = _lsPagePaths[i];
				if ( i == 0 )
				{
					graphics.FillPath( Brushes.White, path );
				}
				graphics.DrawPath( Pens.Black, path );
			}
			graphics.SmoothingMode = sm;

            ShowPrintArea(graphics, _ptMargin, _pgSetup);
			ShowDirectionMark( graphics, true );
		}

		/// <summary>粘贴方向标记</summary>
		/// <param name="bDirection">为 true 时显示水平，为 false 时显示垂直</param>
		private void ShowDirectionMark( Graphics graphics, bool bDirection )
		{
			// Below 75% zoom no mark is drawn. The coordinates are fixed values near the top-left
			// of the surface and are not multiplied by _fZoom; anti-aliasing is off while drawing
			// and restored afterwards.
			if ( _fZoom < 0.75f )
			{
				return;
			}

            Pen pen = new Pen(Color.Black, 3f);
			pen.StartCap = LineCap.Flat;

			SmoothingMode sm = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.None;

			// Horizontal mark: a triangle with its tip at (3,5) and its base at x = 10, then a
			// 3-wide line from x 10 to 45 at y 5. The vertical mark mirrors this across the
			// diagonal.
			if ( bDirection )
			{
                Point[] points = new Point[3] { new Point(3, 5),
                                                new Point(10, 1),
                                                new Point(10, 9) };
				graphics.FillPolygon( Brushes.Black, points, FillMode.Winding );

                graphics.DrawLine(pen, new Point(10, 5), new Point(45, 5));
            }
            else
			{
                Point[] points = new Point[3] { new Point(5, 3),
                                                new Point(1, 10),
                                                new Point(9, 10) };
				graphics.FillPolygon( Brushes.Black, points, FillMode.Winding );

                graphics.DrawLine(pen, new Point(5, 10), new Point(5, 45));
			}

			graphics.SmoothingMode = sm;
		}

        /// <summary>
        /// 描画印刷范围
        /// </summary>
		private void ShowPrintArea( Graphics graphics, PointF pfMargin, PageSetupInfo pgSetup )
		{
			// pfMargin is a struct copy, so adding the offset changes only this call's value.
			// Subpage count and layout come from _pgSetup, and each dashed gray rectangle is
			// truncated to whole units before drawing.
			Pen pen = new Pen( Brushes.Gray, 1 );
			pen.DashStyle = DashStyle.Dash;
			//画虚点框
			if ( _pgSetup.SubPageCount == 1 )
			{
				PointF ptOffset = pgSetup.GetOffsetInPoint();
				pfMargin.X += ptOffset.X;
				pfMargin.Y += ptOffset.Y;
				RectangleF rfPage = new RectangleF( pfMargin, pgSetup.GetRealPageSeizeInPoint() );
				graphics.DrawRectangle( pen, Rectangle.Truncate( rfPage ) );
				return;
			}

			SizeF subPageSize = _pgSetup.GetSubPageValidSize();
			RectangleF rf = new RectangleF();
			for ( int i = 0; i < _pgSetup.SubPageCount; i++ )
			{
				rf = new RectangleF( _pgSetup.GetSubPageLocation( i ), subPageSize );
				rf.X += pfMargin.X;
				rf.Y += pfMargin.Y;
				graphics.DrawRectangle( pen, Rectangle.Truncate( rf ) );
			}
		}

		#endregion page print area and subpage


		#region viewer refresh

		/// <summary>
		/// Content height gives every page PageSize.Width * 4 + 10 units, plus 10 overall, with a
		/// fixed width of 500. Example: width 100 and 3 pages give 410 * 3 + 10 = 1240.
		/// </summary>
		private void ResetViewScrollRang()
		{
			float fWidth = _pgSetup.PageSize.Width * 4 + 10;
			Size sz = new Size( 500, (int)(fWidth * _pageItems.Count + 10) );
			ResetViewScrollRang( sz );
		}

		/// <summary>
		/// The margin is added on both sides before zoom scaling, and the scaled size is rounded to
		/// the nearest int; scaling is skipped at zoom 1. Example: 500 x 1240 with a margin of
		/// (10,10) becomes 520 x 1260, and at zoom 1.5 it becomes 780 x 1890.
		/// </summary>
		private void ResetViewScrollRang( Size size )
		{
			size.Width += _ptMargin.X * 2;
			size.Height += _ptMargin.Y * 2;
			if ( _fZoom != 1 )
			{
				size.Width = (int)(size.Width * _fZoom + 0.5f);
				size.Height = (int)(size.Height * _fZoom + 0.5f);
			}

			pnlView.AutoScrollMinSize = size;
		}

        /// <summary>
        /// Works like SetCurrentPage, but without the range check on nIndex. It also clears the
        /// vertical-text button and repaints only the old and new page regions.
        /// </summary>
        private void SetCurrentPage_setfont(int nIndex)
        {
            lock (this)
            {
                _job = CurrentJobs.None;
                SetSelectedItems(null, Keys.None);

                Region rgn = new Region(Rectangle.Empty);
                ((GPageItem)_pageItems[_nCurrentPage]).Focused = false;

                // An open text box is closed first, and if it holds no text it is removed from the
                // old page's item list before _gItems is switched.
                if (_curGText != null)
                {
                    EnableTools(true);
                    _curGText.EndEdit();
                    if (_curGText.Length == 0)
                    {
                        _gItems.Remove(_curGText);
                    }
                    _curGText = null;
                    tsbTextVertical.Checked = false;
                    SetSelectedItems(null, Keys.None);
                }

                foreach (GBase item in _gItems)
                {
                    item.IsSelected = false;
                }

                if (_nCurrentPage < _pageItems.Count)
                {
                    rgn.Union(((GPageItem)_pageItems[_nCurrentPage]).GetRgn());
                }

                GPageItem pageItem = (GPageItem)_pageItems[nIndex];
                rgn.Union(pageItem.GetRgn());

                _gItems = pageItem.GraphicsItems;
                foreach (GBase item in _gItems)
                {
                    if (item.ObjectID == ObjectIDs.Text)
                        ((GText)item).Parent = pnlView;

                    item.Zoom(_fZoom);
                }
                pageItem.Focused = true;

                _nCurrentPage = nIndex;
                MyGraphics.RowItem.currentpage = _nCurrentPage;
                _pgSetup = pageItem.PageSetup.Clone();
                SetPageSetup(pageItem.PageSetup);
                // Scrolls only when the page bottom, scaled by zoom, lies below the visible area,
                // and places that bottom 10 units above the panel's lower edge. AutoScrollPosition
                // reads as negative, hence Math.Abs.
                if (pageItem.PageRect.Bottom * _fZoom > Math.Abs(pnlView.AutoScrollPosition.Y) + pnlView.Height)
                {
                    pnlView.AutoScrollPosition = new Point(pnlView.AutoScrollPosition.X,
                        (int)(pageItem.PageRect.Bottom * _fZoom - pnlView.Height + 10));
                }

                // CreateText takes the page's recorded vertical setting from GText.RecordFont, so
                // RecordFont needs an entry at the new page index.
                if (_job == CurrentJobs.None) CreateText(GText.RecordFont[_nCurrentPage].Vertical,GText.RecordFont[_nCurrentPage].VerticalType);
                InvalidateView(rgn);
            }
        }
		private void SetCurrentPage( int nIndex )
		{
			// Indexes at or past the page count are ignored.
			if ( _pageItems.Count <= nIndex ) return;

			lock ( this )
			{
				// Like SetCurrentPage_setfont, this stores the new index after the old page's
				// region is collected.
				_job = CurrentJobs.None;
				SetSelectedItems( null, Keys.None );

				Region rgn = new Region( Rectangle.Empty );

				// An open text box is ended and, if empty, dropped from the old page before the
				// switch.
				if ( _curGText != null )
				{
					EnableTools( true );
					_curGText.EndEdit();
					if ( _curGText.Length == 0 )
					{
						_gItems.Remove( _curGText );
					}
					_curGText = null;
					SetSelectedItems( null, Keys.None );
				}

				foreach ( GBase item in _gItems )
				{
					item.IsSelected = false;
				}

				if ( _nCurrentPage < _pageItems.Count )
				{
					((GPageItem)_pageItems[_nCurrentPage]).Focused = false;
					rgn.Union( ((GPageItem)_pageItems[_nCurrentPage]).GetRgn() );
				}

				GPageItem pageItem = (GPageItem)_pageItems[nIndex];
				rgn.Union( pageItem.GetRgn() );

				// The page's own item list becomes _gItems, so later edits change the page
				// directly. Text items are reattached to pnlView, and every item is zoomed to the
				// current factor.
				_gItems = pageItem.GraphicsItems;
				foreach ( GBase item in _gItems )
				{
					if ( item.ObjectID == ObjectIDs.Text )
						((GText)item).Parent = pnlView;

					item.Zoom( _fZoom );
				}
				pageItem.Focused = true;

				_nCurrentPage = nIndex;
				MyGraphics.RowItem.currentpage = _nCurrentPage;

				// _pgSetup holds a clone, so changes to it do not reach the page's own PageSetup.
				_pgSetup = pageItem.PageSetup.Clone();
				SetPageSetup( pageItem.PageSetup );
				if ( pageItem.PageRect.Bottom * _fZoom > Math.Abs( pnlView.AutoScrollPosition.Y ) + pnlView.Height )
				{
					pnlView.AutoScrollPosition = new Point( pnlView.AutoScrollPosition.X, 
						(int)(pageItem.PageRect.Bottom * _fZoom - pnlView.Height + 10) );
				}

				// The whole panel is repainted here, and the combined old and new page region is
				// invalidated again after CreateText.
				pnlView.Invalidate( );

				if ( _job == CurrentJobs.None ) CreateText(GText.RecordFont[_nCurrentPage].Vertical, GText.RecordFont[_nCurrentPage].VerticalType);
				InvalidateView( rgn );
			}
		}
		#endregion viewer refresh

	}
}
