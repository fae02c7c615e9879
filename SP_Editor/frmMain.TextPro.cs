using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using MyGraphics;

namespace SP_Editor
{
	/// <summary>
	/// The text tool bar's font name, style and shading handlers.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		private bool RefuseSupSub()
		{
			if (_curGText == null || !(_curGText.FontSuperscript || _curGText.FontSubscript)) return false;
			if (Language == LanguageDef.LAN_CHS)
			{
				MessageBox.Show(this, "不能对上下标进行修饰！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			else if (Language == LanguageDef.LAN_EN)
			{
				MessageBox.Show(this, "Superscript or subscript not allow setup effect!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			GText_FontCallBack(_curGText.CurrentFont);
			return true;
		}

		private void ShowFontError(Exception ex)
		{
			MessageBox.Show(this, ex.Message, Language == LanguageDef.LAN_CHS ? "错误" : "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			if (_curGText != null)
			{
				GText_FontCallBack(_curGText.CurrentFont);
				_curGText.ReFocus();
			}
		}

		/// <summary>
		/// Bold, italic, underline, border and vertical: applied to the text being edited and
		/// recorded for the pages that cb_font (bold, italic, vertical), cb_underline or cb_trim
		/// name.
		/// </summary>
		private void TlsTextProButton_CheckedChanged(object sender, EventArgs e)
		{
			if (_bInitializing || !_bNeedChangeFont) return;
			ToolStripButton tsb = (ToolStripButton)sender;
			if (tsb == tsbTextVertical)
			{
				fun_changevertical(tsb.Checked, cb_font.SelectedIndex);
				SetFocus2View();
				if (_curGText != null) _curGText.ReFocus();
				return;
			}
			if (RefuseSupSub()) return;

			if (_curGText != null)
			{
				try
				{
					_curGText.Language = Language;
					if (tsb == tsbTextBold) _curGText.FontBold = tsb.Checked;
					else if (tsb == tsbTextItalic) _curGText.FontItalic = tsb.Checked;
					else if (tsb == tsbTextUnderLine) _curGText.FontUnderLine = tsb.Checked;
					else if (tsb == tsbTextRim) _curGText.FontRim = tsb.Checked;
				}
				catch (Exception ex)
				{
					ShowFontError(ex);
					return;
				}
			}

			if (tsb == tsbTextUnderLine) RecordFonts(cb_underline.SelectedIndex);
			else if (tsb == tsbTextRim) RecordFonts(cb_trim.SelectedIndex);
			else RecordFonts(cb_font.SelectedIndex);

			RefreshPreview(_nCurrentPage);
			SetFocus2View();
			if (_curGText != null) _curGText.ReFocus();
		}

		/// <summary>
		/// A shading menu item: its Tag is the hatch style, -1 for none.
		/// </summary>
		private void tsbTextShadow_Click(object sender, EventArgs e)
		{
			if (RefuseSupSub()) return;
			ToolStripMenuItem mni = (ToolStripMenuItem)sender;
			foreach (ToolStripItem item in tsbTextShadow.DropDownItems)
			{
				ToolStripMenuItem mn = item as ToolStripMenuItem;
				if (mn != null) mn.Checked = false;
			}
			mni.Checked = true;
			int n = Convert.ToInt32(mni.Tag);

			if (_curGText != null && _bNeedChangeFont)
			{
				try
				{
					_curGText.Language = Language;
					_curGText.SetFontShading(n != -1, n == -1 ? WndAPI.HatchStyles.Horizontal : (WndAPI.HatchStyles)n);
				}
				catch (Exception ex)
				{
					ShowFontError(ex);
					return;
				}
			}
			RecordFonts(cb_decorate.SelectedIndex);

			pnlView.Invalidate();
			SetFocus2View();
			if (_curGText != null) _curGText.ReFocus();
		}

		/// <summary>
		/// Draws the hatch of a shading menu item (Tag 0 to 5, in HatchStyle's order) over its
		/// text area; "none" shows its text.
		/// </summary>
		private void tsbTextShadow_Paint(object sender, PaintEventArgs e)
		{
			ToolStripMenuItem mni = (ToolStripMenuItem)sender;
			int n = Convert.ToInt32(mni.Tag);
			if (n < 0) return;
			// 28 points on the left stay free for the check mark
			Rectangle rc = new Rectangle(28, 3, mni.Width - 36, mni.Height - 7);
			using (HatchBrush hb = new HatchBrush((HatchStyle)n, Color.Black, Color.White))
			{
				e.Graphics.FillRectangle(hb, rc);
			}
			e.Graphics.DrawRectangle(Pens.Black, rc);
		}

		/// <summary>
		/// The font name box: applied to the text being edited; after a click on the box it is
		/// also recorded for the pages cb_font names.
		/// </summary>
		private void tsbTextFontNameCmb_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_bInitializing || !_bNeedChangeFont || tsbTextFontNameCmb.SelectedIndex == -1) return;
			string strName = tsbTextFontNameCmb.Text.Trim();
			if (_curGText != null)
			{
				try
				{
					_curGText.Language = Language;
					_curGText.FamilyName = strName;
				}
				catch (Exception ex)
				{
					ShowFontError(ex);
					CheckFontName_Bel = false;
					return;
				}
			}
			if (CheckFontName_Bel)
			{
				int nStart, nEnd;
				if (GetScopePages(cb_font.SelectedIndex, out nStart, out nEnd))
				{
					for (int i = nStart; i <= nEnd && i < GText.RecordFont.Count; i++)
					{
						GText.RecordFont[i].FamilyName = strName;
					}
				}
				CheckFontName_Bel = false;
			}
			RefreshPreview(_nCurrentPage);
			SetFocus2View();
			if (_curGText != null) _curGText.ReFocus();
		}
	}
}
