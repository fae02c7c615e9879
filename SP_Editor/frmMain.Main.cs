using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

using MyGraphics;
using PageSetup;
using PrintSetup;
using ElnoRa;

namespace SP_Editor
{
	/// <summary>
	/// The form's start-up and the state the other frmMain files share.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region document file
		private const string FILE_EXTERNSION = ".tps";
		/// <summary>
		/// Written first in every .tps file; LoadFile refuses a file that does not start with it.
		/// </summary>
		private const string FILE_GUID = "{6B0E2C51-58A4-4C1D-9F3E-2A7D1C8B4E90}";
		private const float FILE_VERSION_NUMBER = 1.0f;
		/// <summary>
		/// The page settings frmMain_FormClosing writes when the form closes.
		/// </summary>
		private const string FILE_SETTING_PATH = "Setting.txt";
		private FileStream _fsCurrentFile;
		private string _strFullDocPath = string.Empty;
		/// <summary>
		/// Set when a .tps file is given on the command line; frmMain_Activated opens it once.
		/// </summary>
		private bool _bNeedForeLoad;
		// copies taken at start-up and at each save: ChangeFile compares against them
		private PageSetupInfo _pgSetup_Before;
		private ArrayList _pageItems_Before = new ArrayList();
		private bool ControlImportExcel = true;
		#endregion

		#region view
		/// <summary>
		/// The UI language; GText and the dialogs read it too.
		/// </summary>
		public static LanguageDef Language = LanguageDef.LAN_EN;
		/// <summary>
		/// Space between the view's edge and the pages, in view units. Y is also the gap between
		/// two pages: DeleteSegement's page steps (58 for 12 mm tape, 4 units a mm) take it as 10.
		/// </summary>
		private Point _ptMargin = new Point(20, 10);
		/// <summary>
		/// The print offset of the current page setup in points (its left and top margin).
		/// </summary>
		private Point _ptOffset;
		private List<GraphicsPath> _lsPagePaths = new List<GraphicsPath>();
		private List<GraphicsPath> _lsPrintAreaPaths = new List<GraphicsPath>();
		private Cursor _csrNone;
		private Cursor _csrMove;
		private Cursor _csrRotate;
		private Cursor _csrRotating;
		private Cursor _csrCell;
		private Cursor _csrRow;
		private Cursor _csrColumn;
		private Cursor _csrDrag;
		// where the tool strips stood when the tool bars were set up
		private Point _ptTlsCommon;
		private Point _ptTlsTextPro;
		private Point _ptTlsTools;
		private int _nSizeMode;
		private bool _bBeginDrag;
		#endregion

		#region state flags
		/// <summary>
		/// Raised while code fills the controls, so their change handlers do nothing.
		/// </summary>
		private bool _bInitializing;
		/// <summary>
		/// Cleared while the tool bar shows a text's font, so the font handlers do not write it
		/// back into the text.
		/// </summary>
		private bool _bNeedChangeFont = true;
		private bool _bError;
		/// <summary>
		/// Keeps undo, redo and the copy jobs from running twice at once.
		/// </summary>
		private bool _bWorkComplete = true;
		// Each *_Bel flag is cleared while code sets its control and set again after it.
		private bool nudLength_Bel = true;
		private bool nupcountvalue_Bel = true;
		private bool letter_Bel = true;
		private bool repeatValue_Bel = true;
		private bool DeleteSegument_Bel;
		// raised by a click on the size or name box: the next choice is also recorded per page
		private bool CheckFontSize_Bel;
		private bool CheckFontName_Bel;
		// which line of a two-line text the caret left with Up or Down
		private bool upFirst;
		private bool downFirst;
		private int nupcountvalue_value;
		private int letter_value;
		private int cmbwidthselectindex;
		private int Recordcopycutpage;
		/// <summary>
		/// The page AddNewPageItem() inserts after; -1 appends.
		/// </summary>
		private int _nCertainPage = -1;
		#endregion

		#region page length and font sizes
		/// <summary>
		/// The shortest segment in mm (nudLength's minimum). Text up to autoreallen points wide
		/// fits it; each 4 points more add 1 mm (NumericUpDown_ValueChanged: width at most
		/// 13 + (length - 6) * 4).
		/// </summary>
		private int autolen = 6;
		private int autoreallen = 13;
		// top and bottom margin in mm: for 12 mm tape and for the others (PageSetupInfo's default)
		private float pgtopbutton = 1f;
		private float topbuttomfor12 = 1f;
		/// <summary>
		/// The largest character size, the single-row limit of 12 mm tape.
		/// </summary>
		private float maxfontsize = 22f;
		private float _fCurrentFontSize;
		/// <summary>
		/// The printer's character sizes No. 1 to No. 7 in points.
		/// </summary>
		private static readonly float[] FONT_SIZES = { 22f, 18f, 16f, 11f, 10f, 7f, 5f };
		/// <summary>
		/// The sizes the size box offers for the current tape width (built by Init), and their
		/// names in the same order.
		/// </summary>
		private static List<float> _lstFloatFontSize = new List<float>();
		private static List<string> _lstStrFontSize = new List<string>();
		#endregion

		#region database and printer
		private DataTable _dtTmpTable;
		private int _nDbOrgIndex;
		private PTDatas _ptSetup = new PTDatas();
		private List<DevInfo> _devList = new List<DevInfo>();
		#endregion

		#region delegates (set in frmMain_Load)
		private ShowDelegate showdelegate;
		private CurrentPageSetupDelegate currentpagesetupdelegate;
		private TurnMediaWith turnmediawith;
		private ChangeVertical changevertical;
		private ShowCurrentDelegate showcurrentdelegate;
		#endregion

		private CurrentJobs CurrentJob
		{
			get { return _job; }
			set
			{
				_job = value;
				CurrentJobChanged(value);
			}
		}

		/// <summary>
		/// Builds the form and an empty document; a .tps path in args is opened when the form is
		/// first activated.
		/// </summary>
		public frmMain(string[] args)
		{
			InitializeComponent();

			_ctrlToolStripButtons = new ToolStripButtonsController();
			_pageItems = new ArrayList();
			_gItems = new ArrayList();
			_selectedItems = new ArrayList();
			_lsPointTmp = new List<PointF>();
			_fZoom = 1f;
			_job = CurrentJobs.None;

			_pgSetup = new PageSetupInfo();
			_pgSetup.PageSize.Length = DEFAULT_PAGE_LENGTH;
			// the segments lie with their length along X, as GPageItem.PageRect draws them
			_pgSetup.PageDirection = true;
			_pgSetup.PageMargin.fTop = _pgSetup.PageMargin.fBottom = topbuttomfor12;
			_ptOffset = Point.Round(_pgSetup.GetOffsetInPoint());
			Init((int)_pgSetup.PageSize.Width);

			SetLanguage();
			InitialDialog();
			CheckFileTypeRegInfo();

			if (args != null && args.Length > 0 && File.Exists(args[0]))
			{
				_strFullDocPath = args[0];
				_bNeedForeLoad = true;
			}
		}

		#region view coordinates
		// Items keep unzoomed view coordinates; the panel shows them scaled by _fZoom and moved
		// by its scroll position.

		/// <summary>
		/// Unzoomed client point to view point: adds the scroll offset.
		/// </summary>
		private Point PtToView(Point pt)
		{
			return new Point(pt.X - (int)(pnlView.AutoScrollPosition.X / _fZoom + 0.5f),
				pt.Y - (int)(pnlView.AutoScrollPosition.Y / _fZoom + 0.5f));
		}

		private RectangleF RectToView(RectangleF rc)
		{
			rc.Offset(-pnlView.AutoScrollPosition.X / _fZoom, -pnlView.AutoScrollPosition.Y / _fZoom);
			return rc;
		}

		private Rectangle RectToClient(Rectangle rc)
		{
			RectangleF rf = new RectangleF(rc.X * _fZoom + pnlView.AutoScrollPosition.X,
				rc.Y * _fZoom + pnlView.AutoScrollPosition.Y, rc.Width * _fZoom, rc.Height * _fZoom);
			return Rectangle.Ceiling(rf);
		}

		/// <summary>
		/// A copy of a view region in panel client coordinates, for Invalidate.
		/// </summary>
		private Region RegionToClient(Region rgn)
		{
			Region rgnClient = rgn.Clone();
			using (Matrix mx = new Matrix())
			{
				mx.Translate(pnlView.AutoScrollPosition.X, pnlView.AutoScrollPosition.Y);
				mx.Scale(_fZoom, _fZoom);
				rgnClient.Transform(mx);
			}
			return rgnClient;
		}
		#endregion

		#region font sizes
		/// <summary>
		/// Fills the size box with the sizes a single row of nWidth mm tape can take.
		/// </summary>
		private void Init(int nWidth)
		{
			float fMax = GetMaxFontSize(1, nWidth);
			_lstFloatFontSize.Clear();
			_lstStrFontSize.Clear();
			foreach (float f in FONT_SIZES)
			{
				if (f <= fMax)
				{
					_lstFloatFontSize.Add(f);
					_lstStrFontSize.Add(GetFontTextByFontSize((int)f));
				}
			}

			bool bInitializing = _bInitializing;
			_bInitializing = true;
			tsbTextFontSizeCmb.Items.Clear();
			tsbTextFontSizeCmb.Items.AddRange(_lstStrFontSize.ToArray());
			_bInitializing = bInitializing;
		}

		/// <summary>
		/// The size box index of nFontSize in the list Init made for the material (nFormat) and
		/// width (nWidth) chosen; a size the list lacks gives the next smaller one.
		/// </summary>
		private int GetSizeIndex(int nFormat, int nWidth, int nFontSize)
		{
			if (nFormat < 0 || nWidth < 0 || _lstFloatFontSize.Count == 0) return -1;
			for (int i = 0; i < _lstFloatFontSize.Count; i++)
			{
				if ((int)_lstFloatFontSize[i] <= nFontSize) return i;
			}
			return _lstFloatFontSize.Count - 1;
		}

		/// <summary>
		/// The name of a size ("No. 3" or "3号"), or the number itself if no size has it.
		/// </summary>
		private string GetFontTextByFontSize(int nFontSize)
		{
			for (int i = 0; i < FONT_SIZES.Length; i++)
			{
				if ((int)FONT_SIZES[i] == nFontSize)
				{
					return Language == LanguageDef.LAN_CHS ? (i + 1) + "号" : "No. " + (i + 1);
				}
			}
			return nFontSize.ToString();
		}

		/// <summary>
		/// The size of a size box text: a size name or a number.
		/// </summary>
		private float GetRecordFontSize(string strText)
		{
			int n = _lstStrFontSize.IndexOf(strText);
			if (n >= 0) return _lstFloatFontSize[n];
			float f;
			if (float.TryParse(strText, out f)) return f;
			return _fCurrentFontSize;
		}
		#endregion

		#region record fonts (GText.RecordFont: the font of each page)
		/// <summary>
		/// A page font in the face chosen in the name box; before the box is filled, in the face
		/// InitialDialog will choose (or the family the system stands in with for it).
		/// </summary>
		private TFont NewRecordFont()
		{
			string strName = tsbTextFontNameCmb.SelectedItem != null ? tsbTextFontNameCmb.SelectedItem.ToString()
				: new Font(Language == LanguageDef.LAN_CHS ? "黑体" : "Arial", 9f).Name;
			return new TFont(strName, GetDefaultFontSize(GetRowCountSet(), (int)_pgSetup.PageSize.Width));
		}

		/// <summary>
		/// One default font for each of the _nMaxPageCnt pages.
		/// </summary>
		private void InitRecordFont()
		{
			GText.RecordFont = new List<TFont>();
			for (int i = 0; i < _nMaxPageCnt; i++)
			{
				GText.RecordFont.Add(NewRecordFont());
			}
		}

		/// <summary>
		/// A font for a page added at nIndex: a copy of the page before's.
		/// </summary>
		private void AddRecordFont(int nIndex)
		{
			TFont tf = (nIndex > 0 && nIndex <= GText.RecordFont.Count) ? GText.RecordFont[nIndex - 1].Copy() : NewRecordFont();
			GText.RecordFont.Insert(Math.Min(nIndex, GText.RecordFont.Count), tf);
		}

		/// <summary>
		/// A font for a page inserted at nIndex: a copy of page nSource's font.
		/// </summary>
		private void InsertRecordFont(int nIndex, int nSource)
		{
			TFont tf = nSource < GText.RecordFont.Count ? GText.RecordFont[nSource].Copy() : NewRecordFont();
			GText.RecordFont.Insert(Math.Min(nIndex, GText.RecordFont.Count), tf);
		}

		/// <summary>
		/// Drops the font of the deleted page nIndex.
		/// </summary>
		private void CutRecordFont(int nIndex)
		{
			if (nIndex < GText.RecordFont.Count) GText.RecordFont.RemoveAt(nIndex);
		}

		/// <summary>
		/// Rebuilds the page fonts of a scope (0 every page, 1 the current page, 2 the current
		/// page and the ones after it) from the tool bar.
		/// </summary>
		private void RecordFonts(int nScope)
		{
			int nStart, nEnd;
			if (!GetScopePages(nScope, out nStart, out nEnd)) return;
			for (int i = nStart; i <= nEnd && i < GText.RecordFont.Count; i++)
			{
				GText.RecordFont[i] = CurrentFont_Record(GText.RecordFont[i].FamilyName, GText.RecordFont[i].FontSize, i);
			}
		}

		/// <summary>
		/// Pages of a scope: 0 every page, 1 the current page, 2 the current page and the ones
		/// after it, 3 the pages after it.
		/// </summary>
		private bool GetScopePages(int nScope, out int nStart, out int nEnd)
		{
			nStart = 0;
			nEnd = _pageItems.Count - 1;
			if (nScope == 1) nStart = nEnd = _nCurrentPage;
			else if (nScope == 2) nStart = _nCurrentPage;
			else if (nScope == 3) nStart = _nCurrentPage + 1;
			else if (nScope != 0) return false;
			return nStart <= nEnd;
		}

		/// <summary>
		/// Whether a text on the pages of the scope (see GetScopePages) holds a superscript or
		/// subscript character.
		/// </summary>
		private bool CheckSupSub(int nScope)
		{
			int nStart, nEnd;
			if (!GetScopePages(nScope, out nStart, out nEnd)) return false;
			for (int i = nStart; i <= nEnd; i++)
			{
				foreach (GBase gb in ((GPageItem)_pageItems[i]).GraphicsItems)
				{
					if (gb.ObjectID != ObjectIDs.Text) continue;
					foreach (ParagraphItem pi in ((GText)gb).paragraphitem)
					{
						foreach (RowItem ri in pi._rowItems)
						{
							foreach (CharItem ci in ri._charItems)
							{
								if (ci.subsup != 0) return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Whether a text on the pages of the scope (see GetScopePages) has two rows.
		/// </summary>
		private bool CheckVDouble(int nScope)
		{
			int nStart, nEnd;
			if (!GetScopePages(nScope, out nStart, out nEnd)) return false;
			for (int i = nStart; i <= nEnd; i++)
			{
				foreach (GBase gb in ((GPageItem)_pageItems[i]).GraphicsItems)
				{
					if (gb.ObjectID == ObjectIDs.Text && ((GText)gb).RowCount == 2) return true;
				}
			}
			return false;
		}
		#endregion

		#region automatic page length
		/// <summary>
		/// Fits the length of an automatic-length page arry[0] (RowItem.selectauto) to a text
		/// arry[1] points wide (from autolen up, 1 mm for each 4 points past autoreallen); other
		/// pages keep their length. False, with nothing changed, when that length is past
		/// nudLength's maximum.
		/// </summary>
		private bool AutoAddPaste(int[] arry)
		{
			int nPage = arry[0];
			int nWidth = arry[1];
			if (nPage < 0 || nPage >= _pageItems.Count) return false;
			if (RowItem.selectauto == null || nPage >= RowItem.selectauto.Length || RowItem.selectauto[nPage] != 1) return true;

			float fLength = nWidth > autoreallen ? autolen + (nWidth - autoreallen) / 4f + 0.5f : autolen;
			if (fLength > (float)nudLength.Maximum) return false;

			GPageItem page = (GPageItem)_pageItems[nPage];
			Region rgn = page.GetPageRgn();
			PageSetupInfo ps = page.PageSetup.Clone();
			ps.PageSize.Length = fLength;
			page.PageSetup = ps;
			foreach (GBase gb in page.GraphicsItems)
			{
				if (gb.ObjectID == ObjectIDs.Text)
				{
					GText gt = (GText)gb;
					gt.PageMargin = page.PageMargin;
					gt.PageOffset = page.PageRect.Location;
					gt.PageValidSize = page.PageValidSize;
				}
			}
			if (nPage == _nCurrentPage)
			{
				_pgSetup.PageSize.Length = fLength;
				nudLength_Bel = false;
				nudLength.Value = Math.Max(nudLength.Minimum, (decimal)fLength);
				nudLength_Bel = true;
			}
			rgn.Union(page.GetPageRgn());
			InvalidateView(rgn);
			ResetViewScrollRang();
			return true;
		}

		/// <summary>
		/// Fits an automatic-length page (RowItem.selectauto) to its widest text.
		/// </summary>
		private bool AutoPage(int nIndex)
		{
			if (nIndex < 0 || nIndex >= _pageItems.Count) return false;
			int nWidth = 0;
			foreach (GBase gb in ((GPageItem)_pageItems[nIndex]).GraphicsItems)
			{
				if (gb.ObjectID == ObjectIDs.Text) nWidth = Math.Max(nWidth, ((GText)gb).Width);
			}
			return AutoAddPaste(new int[] { nIndex, nWidth });
		}
		#endregion
	}
}
