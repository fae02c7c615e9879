/*
 * Builds a GPortrait in a dialog and places it on a page. Load starts from a copy of Input, from
 * the portrait saved in the temporary file, or from a new GPortrait. The combo boxes and scroll
 * bar turn each facial part into an index, and mouse drags on the preview move a feature's
 * rectangle, which becomes a fractional position. Every edit goes into _gpOutput, and the panel is
 * invalidated to redraw. FormClosing writes the position and size fields back and saves the
 * portrait to the temporary file for next time.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

using MyGraphics;

namespace SP_Editor
{
	/// <summary>
	/// 用于让使用者合成肖像。
	/// </summary>
	public partial class frmInsertPortrait : Form
	{
		public GPortrait Input
		{
			// Write-only. Load works on the result of Input.Copy() rather than on this object.
			set { this._gpInput = value; }
		}
		/// <summary>
		/// Valid after Load. FormClosing has already filled in its position and size from the
		/// numeric fields.
		/// </summary>
		public GPortrait Output
		{
			get { return this._gpOutput; }
		}
		/// <summary>
		/// Subtracted from the portrait position before it is shown in mm, and added back on close.
		/// </summary>
		public Point PageMargin
		{
			set { this._ptPageMargin = value; }
		}
		
		private GPortrait _gpInput = null;
		private GPortrait _gpOutput = null;
		private Point _ptPageMargin = Point.Empty;

		/// <summary>
		/// Mouse position at the last MouseDown or MouseMove, so each move applies only the change
		/// since the previous event.
		/// </summary>
		Point _ptPreviously = new Point(0, 0);
		/// <summary>
		/// Rectangle of the feature being dragged, in preview pixels.
		/// </summary>
		RectangleF _rfCurrent = RectangleF.Empty;
		
		/// <summary>
		/// When false, the value-changed handlers return without writing to _gpOutput. It is
		/// cleared while the code itself sets a control, so only user changes are reflected.
		/// </summary>
		bool _bNeedReflect = true;
		/// <summary>
		/// True only while a left-button drag started inside a feature rectangle. MouseMove and
		/// MouseUp ignore the drag otherwise.
		/// </summary>
		bool _bInCertain = false;
		
		public frmInsertPortrait()
		{
			InitializeComponent();
			// Makes btnOK look like the default button from the start.
			this.btnOK.NotifyDefault(true);
		}

		private void frmInsertPortrait_Load(object sender, EventArgs e)
		{
			if (_gpInput == null)
			{
				// With no Input, the portrait saved last time by FormClosing is reused. A new
				// portrait is made only when the file is missing or cannot be read.
				if (!LoadTemporaryFile() )
					_gpOutput = new GPortrait();
			}
			else
			{
				_gpOutput = (GPortrait)this._gpInput.Copy();
			}

			// The flag is cleared so cmbStyle_SelectedIndexChanged returns early while the stored
			// style is shown.
			_bNeedReflect = false;
			this.cmbStyle.SelectedIndex = (int)_gpOutput.Style;
			_bNeedReflect = true;
			// This runs cmbParts_SelectedIndexChanged, which loads the head-shape range and value
			// into the scroll bar.
			this.cmbParts.SelectedIndex = 0;
			// The flag is set here, so the handler writes Rugae back and refreshes. Combo index 0
			// to 4 maps to Rugae 118 to 122.
			this.cmbRugas.SelectedIndex = _gpOutput.Rugae - 118;
			if (this._gpInput != null)
			{
				try
				{
					// Portrait units are four per mm. For example, X 100 with margin 20 gives
					// (100-20)/4 = 20.00 mm.
					this.nudX.Value = (decimal)(this._gpInput.X - this._ptPageMargin.X) / 4;
					this.nudY.Value = (decimal)(this._gpInput.Y - this._ptPageMargin.Y) / 4;
					this.nudWidth.Value = (decimal)this._gpInput.Size.Width / 4;
					this.nudHeight.Value = (decimal)this._gpInput.Size.Height / 4;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// 返回临时文件的名称。
		/// </summary>
		private string GetTemporaryFileName()
		{
			// A fixed name in the temp directory, so every use of this dialog reads and writes the
			// same file.
			return System.IO.Path.GetTempPath() + "\\GPortraitTemporary.dat";
		}

		/// <summary>
		/// 从上次存储到临时文件中的记录里读取。
		/// </summary>
		/// <returns>读取的成功与否。</returns>
		private bool LoadTemporaryFile()
		{
			if (!File.Exists(GetTemporaryFileName()))
				return false;
			try
			{
				using (FileStream fs = new FileStream(GetTemporaryFileName(), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					BinaryFormatter bf = new BinaryFormatter();
					// On any failure, such as a bad or incompatible file, _gpOutput is set to null
					// and false is returned. Load then creates a new portrait.
					this._gpOutput = (GPortrait)bf.Deserialize(fs);
					fs.Close();
				}
			}
			catch
			{
				this._gpOutput = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 把当前在内存中的记录存储到临时文件里。
		/// </summary>
		private void SaveTemporaryFile()
		{
			// Errors while writing are swallowed, so closing the dialog never fails because of
			// this file.
			try
			{
				FileStream fs = new FileStream(GetTemporaryFileName(), FileMode.OpenOrCreate);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(fs, this._gpOutput);
				fs.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// 重绘边框
		/// </summary>
		/// <param name="rt">边框矩形</param>
		/// <param name="g">绘图图板</param>
		private void DrawEraseableRectangle(Rectangle rt, Graphics g)
		{
			// Draws a dotted rectangle with the NOTXOR raster op through GDI. Drawing the same
			// rectangle twice restores the pixels underneath. Every drag draw must therefore be
			// paired with a second draw at the same rectangle to erase it.
			IntPtr hdc = new IntPtr();
			IntPtr hOldPen = new IntPtr();
			IntPtr hNewPen = new IntPtr();

			hdc = g.GetHdc();
			hNewPen = WndAPI.CreatePen(WndAPI.PS_DOT, 1, WndAPI.RGB(0, 0, 0));

			int OldRop2 = WndAPI.SetROP2(hdc, WndAPI.R2_NOTXORPEN);
			int OldBkMode = WndAPI.SetBkMode(hdc, WndAPI.TRANSPARENT);
			hOldPen = WndAPI.SelectObject(hdc, hNewPen);
			WndAPI.MoveToEx(hdc, rt.Left, rt.Top, 0);
			WndAPI.LineTo(hdc, rt.Right, rt.Top);
			WndAPI.MoveToEx(hdc, rt.Right, rt.Top, 0);
			WndAPI.LineTo(hdc, rt.Right, rt.Bottom);
			WndAPI.MoveToEx(hdc, rt.Right, rt.Bottom, 0);
			WndAPI.LineTo(hdc, rt.Left, rt.Bottom);
			WndAPI.MoveToEx(hdc, rt.Left, rt.Top, 0);
			WndAPI.LineTo(hdc, rt.Left, rt.Bottom);
			// The old raster op, background mode and pen are put back before the new pen is
			// deleted. A pen still selected into a DC must not be deleted, and the HDC must be
			// released before the Graphics is used again.
			WndAPI.SetROP2(hdc, OldRop2);
			WndAPI.SetBkMode(hdc, OldBkMode);
			WndAPI.SelectObject(hdc, hOldPen);
			WndAPI.DeleteObject(hNewPen);
			g.ReleaseHdc(hdc);
		}
		
		private void pnlPreview_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			// The whole preview comes from _gpOutput, so every edit only needs Invalidate to show
			// up.
			_gpOutput.DrawPreview(e.Graphics);
		}

		private void cmbStyle_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bNeedReflect)
				return;
			// The combo index is cast straight to PortraitStyle, so the item order must match the
			// enum values.
			_gpOutput.Style = (PortraitStyle)(this.cmbStyle.SelectedIndex);
			this.pnlPreview.Invalidate();
		}

		private void cmbParts_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Cleared for the whole method. Setting Maximum, Minimum and Value below must not fire
			// hsbSelect_ValueChanged and write back to the portrait.
			_bNeedReflect = false;
			int index = 0;

			if (this.cmbParts.Text == "头部形状")
			{
				// Each part maps its character code to a scroll index: code minus the part's first
				// code plus 1. For example, Head 191 gives index 1.
				index = _gpOutput.Head - 191 + 1;
				this.lblInfo.Text = index.ToString() + "/54";
				// A scroll bar can only reach Maximum - LargeChange + 1. With the default
				// LargeChange of 10, Maximum 63 reaches 54, the count shown in lblInfo. Head has
				// no empty choice, so its minimum is 1.
				this.hsbSelect.Maximum = 63;
				this.hsbSelect.Minimum = 1;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "头发")
			{
				// 238 marks no hair and is shown as index 0. Other codes start at 128, which is
				// index 1.
				if (_gpOutput.Hair == 238)
					index = 0;
				else
					index = _gpOutput.Hair - 128 + 1;
				this.lblInfo.Text = index.ToString() + "/109";
				this.hsbSelect.Maximum = 118;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "前刘海")
			{
				index = _gpOutput.Bang - 33 + 1;
				this.lblInfo.Text = index.ToString() + "/86";
				this.hsbSelect.Maximum = 95;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "眉毛")
			{
				index = _gpOutput.Brow - 33 + 1;
				this.lblInfo.Text = index.ToString() + "/65";
				this.hsbSelect.Maximum = 74;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "右眼")
			{
				// For eyes and ears, 224 is the empty value and maps to index 0.
				if (_gpOutput.RightEye == 224)
					index = 0;
				else
					index = _gpOutput.RightEye - 128 + 1;
				this.lblInfo.Text = index.ToString() + "/96";
				this.hsbSelect.Maximum = 105;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "左眼")
			{
				if (_gpOutput.LeftEye == 224)
					index = 0;
				else
					index = _gpOutput.LeftEye - 128 + 1;
				this.lblInfo.Text = index.ToString() + "/96";
				this.hsbSelect.Maximum = 105;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "右耳")
			{
				if (_gpOutput.RightEar == 224)
					index = 0;
				else
					index = _gpOutput.RightEar - 241 + 1;
				this.lblInfo.Text = index.ToString() + "/14";
				this.hsbSelect.Maximum = 23;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "左耳")
			{
				if (_gpOutput.LeftEar == 224)
					index = 0;
				else
					index = _gpOutput.LeftEar - 241 + 1;
				this.lblInfo.Text = index.ToString() + "/14";
				this.hsbSelect.Maximum = 23;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "鼻")
			{
				index = _gpOutput.Nose - 33 + 1;
				this.lblInfo.Text = index.ToString() + "/43";
				this.hsbSelect.Maximum = 52;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "嘴")
			{
				index = _gpOutput.Mouth - 33 + 1;
				this.lblInfo.Text = index.ToString() + "/72";
				this.hsbSelect.Maximum = 81;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "胡须")
			{
				// 'l' is the same value as the 108 written back for index 0 in
				// hsbSelect_ValueChanged.
				if (_gpOutput.Mustache == 'l')
					index = 0;
				else
					index = _gpOutput.Mustache - 76 + 1;
				this.lblInfo.Text = index.ToString() + "/32";
				this.hsbSelect.Maximum = 41;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "眼镜")
			{
				index = _gpOutput.Glasses - 103 + 1;
				this.lblInfo.Text = index.ToString() + "/20";
				this.hsbSelect.Maximum = 29;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			else if (this.cmbParts.Text == "其他")
			{
				index = _gpOutput.Other - 109 + 1;
				this.lblInfo.Text = index.ToString() + "/11";
				this.hsbSelect.Maximum = 20;
				this.hsbSelect.Minimum = 0;
				this.hsbSelect.Value = index;
			}
			_bNeedReflect = true;
		}

		private void hsbSelect_ValueChanged(object sender, EventArgs e)
		{
			if (!_bNeedReflect)
				return;
			// Maximum - 9 is the highest value the user can reach, so the label matches the totals
			// set in cmbParts_SelectedIndexChanged.
			this.lblInfo.Text = hsbSelect.Value.ToString() + "/" + (hsbSelect.Maximum - 9).ToString();

			if (this.cmbParts.Text == "头部形状")
			{
				// The reverse of the mapping in cmbParts_SelectedIndexChanged: code = first code +
				// Value - 1.
				_gpOutput.Head = (char)(191 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "头发")
			{
				if (hsbSelect.Value == 0)
					_gpOutput.Hair = (char)238;
				else
					_gpOutput.Hair = (char)(128 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "前刘海")
			{
				_gpOutput.Bang = (char)(33 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "眉毛")
			{
				_gpOutput.Brow = (char)(33 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "右眼")
			{
				if (hsbSelect.Value == 0)
					_gpOutput.RightEye = (char)224;
				else
					_gpOutput.RightEye = (char)(128 + this.hsbSelect.Value - 1);
				// With chkBoth checked, the other side copies the same code. The same holds for
				// ears.
				if (this.chkBoth.Checked)
					_gpOutput.LeftEye = _gpOutput.RightEye;
			}
			else if (this.cmbParts.Text == "左眼")
			{
				if (hsbSelect.Value == 0)
					_gpOutput.LeftEye = (char)224;
				else
					_gpOutput.LeftEye = (char)(128 + this.hsbSelect.Value - 1);
				if (this.chkBoth.Checked)
					_gpOutput.RightEye = _gpOutput.LeftEye;
			}
			else if (this.cmbParts.Text == "右耳")
			{
				if (hsbSelect.Value == 0)
					_gpOutput.RightEar = (char)224;
				else
					_gpOutput.RightEar = (char)(241 + this.hsbSelect.Value - 1);
				if (this.chkBoth.Checked)
					_gpOutput.LeftEar = _gpOutput.RightEar;
			}
			else if (this.cmbParts.Text == "左耳")
			{
				if (hsbSelect.Value == 0)
					_gpOutput.LeftEar = (char)224;
				else
					_gpOutput.LeftEar = (char)(241 + this.hsbSelect.Value - 1);
				if (this.chkBoth.Checked)
					_gpOutput.RightEar = _gpOutput.LeftEar;
			}
			else if (this.cmbParts.Text == "鼻")
			{
				_gpOutput.Nose = (char)(33 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "嘴")
			{
				_gpOutput.Mouth = (char)(33 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "胡须")
			{
				// Index 0 writes 108, the empty mustache code.
				if (hsbSelect.Value == 0)
					_gpOutput.Mustache = (char)108;
				else
					_gpOutput.Mustache = (char)(76 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "眼镜")
			{
				_gpOutput.Glasses = (char)(103 + this.hsbSelect.Value - 1);
			}
			else if (this.cmbParts.Text == "其他")
			{
				_gpOutput.Other = (char)(109 + this.hsbSelect.Value - 1);
			}
			this.pnlPreview.Invalidate();
		}

		private void pnlPreview_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// Features are hit-tested in list order, and the first rectangle that contains the
				// point wins.
				_ptPreviously = new Point(e.X, e.Y);
				List<RectangleF> features = _gpOutput.GetFeaturesRectangle();
				for (int i = 0; i < features.Count; i++)
				{
					_rfCurrent = features[i];
					if (_rfCurrent.Contains(_ptPreviously))
					{
						_bInCertain = true;
						_bNeedReflect = false;
						// Relies on GetFeaturesNames() having the same order as
						// GetFeaturesRectangle(). The item text must also match one of cmbParts'
						// entries so the part handlers take the right branch.
						this.cmbParts.SelectedItem = _gpOutput.GetFeaturesNames()[i];
						_bNeedReflect = true;
						// First draw of the drag frame. MouseMove and MouseUp erase it by drawing
						// it again.
						this.DrawEraseableRectangle(Rectangle.Round(_rfCurrent), this.pnlPreview.CreateGraphics());
						return;
					}
				}

				// A press outside every feature cancels any drag, so the handlers below do
				// nothing.
				_rfCurrent = RectangleF.Empty;
				_bInCertain = false;
			}
		}

		private void pnlPreview_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!_bInCertain)
					return;
				// Erases the frame at its old place before moving it.
				this.DrawEraseableRectangle(Rectangle.Round(_rfCurrent), this.pnlPreview.CreateGraphics());
				// Head, hair and bangs cannot be moved. Their frame is redrawn where it was.
				if (this.cmbParts.Text == "头部形状")
				{

				}
				else if (this.cmbParts.Text == "头发")
				{

				}
				else if (this.cmbParts.Text == "前刘海")
				{

				}
				else if (this.cmbParts.Text == "眉毛")
				{
					// Vertical-only parts are clamped to 0..176. For example, height 20 dragged to
					// a bottom of 180 gives Y = 176 - 20 = 156.
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
				}
				else if (this.cmbParts.Text == "右眼")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
					// Eyes, ears and the other part also move sideways with the same clamp on X.
					_rfCurrent.X += e.X - _ptPreviously.X;
					if (_rfCurrent.Left < 0)
						_rfCurrent.X = 0;
					if (_rfCurrent.Right > 175)
						_rfCurrent.X = 176 - _rfCurrent.Width;
				}
				else if (this.cmbParts.Text == "左眼")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
					_rfCurrent.X += e.X - _ptPreviously.X;
					if (_rfCurrent.Left < 0)
						_rfCurrent.X = 0;
					if (_rfCurrent.Right > 175)
						_rfCurrent.X = 176 - _rfCurrent.Width;
				}
				else if (this.cmbParts.Text == "右耳")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
					_rfCurrent.X += e.X - _ptPreviously.X;
					if (_rfCurrent.Left < 0)
						_rfCurrent.X = 0;
					if (_rfCurrent.Right > 175)
						_rfCurrent.X = 176 - _rfCurrent.Width;
				}
				else if (this.cmbParts.Text == "左耳")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
					_rfCurrent.X += e.X - _ptPreviously.X;
					if (_rfCurrent.Left < 0)
						_rfCurrent.X = 0;
					if (_rfCurrent.Right > 175)
						_rfCurrent.X = 176 - _rfCurrent.Width;
				}
				else if (this.cmbParts.Text == "鼻")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
				}
				else if (this.cmbParts.Text == "嘴")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
				}
				else if (this.cmbParts.Text == "胡须")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
				}
				else if (this.cmbParts.Text == "眼镜")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
				}
				else if (this.cmbParts.Text == "其他")
				{
					_rfCurrent.Y += e.Y - _ptPreviously.Y;
					if (_rfCurrent.Top < 0)
						_rfCurrent.Y = 0;
					if (_rfCurrent.Bottom > 175)
						_rfCurrent.Y = 176 - _rfCurrent.Height;
					_rfCurrent.X += e.X - _ptPreviously.X;
					if (_rfCurrent.Left < 0)
						_rfCurrent.X = 0;
					if (_rfCurrent.Right > 175)
						_rfCurrent.X = 176 - _rfCurrent.Width;
				}
				this.DrawEraseableRectangle(Rectangle.Round(_rfCurrent), this.pnlPreview.CreateGraphics());
				// Kept as the reference for the next move, so the rectangle follows the cursor by
				// increments.
				_ptPreviously = new Point(e.X, e.Y);
			}
		}

		private void pnlPreview_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (!_bInCertain)
					return;
				// Removes the last drag frame. The panel is then repainted from the updated
				// portrait.
				this.DrawEraseableRectangle(Rectangle.Round(_rfCurrent), this.pnlPreview.CreateGraphics());
				if (this.cmbParts.Text == "头部形状")
				{

				}
				else if (this.cmbParts.Text == "头发")
				{

				}
				else if (this.cmbParts.Text == "前刘海")
				{

				}
				else if (this.cmbParts.Text == "眉毛")
				{
					// Positions are stored as fractions of the 176-pixel preview. For example, Y
					// 44 gives 0.25.
					_gpOutput.BrowPosition = _rfCurrent.Y / 176;
				}
				else if (this.cmbParts.Text == "右眼")
				{
					// The offset of 39 turns the frame's left edge into the stored value, which is
					// capped at 0.64. With chkBoth, the left eye gets the mirror 1 - width. For
					// example, X 40 gives 79/176 ≈ 0.449 for the right eye and 0.551 for the left.
					_gpOutput.RightEyePosition = new SizeF(Math.Min(0.64f, (_rfCurrent.X + 39f) / 176f), _rfCurrent.Y / 176f);
					if (this.chkBoth.Checked)
						_gpOutput.LeftEyePosition = new SizeF(1f - _gpOutput.RightEyePosition.Width, _gpOutput.RightEyePosition.Height);
				}
				else if (this.cmbParts.Text == "左眼")
				{
					// The mirror of the right-eye case: an offset of -4 with a floor of 0.36.
					_gpOutput.LeftEyePosition = new SizeF(Math.Max(0.36f, (_rfCurrent.X - 4f) / 176f), _rfCurrent.Y / 176f);
					if (this.chkBoth.Checked)
						_gpOutput.RightEyePosition = new SizeF(1f - _gpOutput.LeftEyePosition.Width, _gpOutput.LeftEyePosition.Height);
				}
				else if (this.cmbParts.Text == "右耳")
				{
					_gpOutput.RightEarPosition = new SizeF(Math.Min(0.64f, (_rfCurrent.X - 14) / 176f), _rfCurrent.Y / 176);
					if (this.chkBoth.Checked)
						_gpOutput.LeftEarPosition = new SizeF(1f - _gpOutput.RightEarPosition.Width, _gpOutput.RightEarPosition.Height);
				}
				else if (this.cmbParts.Text == "左耳")
				{
					_gpOutput.LeftEarPosition = new SizeF(Math.Max(0.36f, (_rfCurrent.X + 34) / 176f), _rfCurrent.Y / 176);
					if (this.chkBoth.Checked)
						_gpOutput.RightEarPosition = new SizeF(1f - _gpOutput.LeftEarPosition.Width, _gpOutput.LeftEarPosition.Height);
				}
				else if (this.cmbParts.Text == "鼻")
				{
					_gpOutput.NosePosition = _rfCurrent.Y / 176;
				}
				else if (this.cmbParts.Text == "嘴")
				{
					_gpOutput.MouthPosition = _rfCurrent.Y / 176;
				}
				else if (this.cmbParts.Text == "胡须")
				{
					_gpOutput.MustachePosition = _rfCurrent.Y / 176;
				}
				else if (this.cmbParts.Text == "眼镜")
				{
					_gpOutput.GlassesPosition = _rfCurrent.Y / 176;
				}
				else if (this.cmbParts.Text == "其他")
				{
					_gpOutput.OtherPosition = new SizeF((_rfCurrent.X - 4) / 176f, _rfCurrent.Y / 176f);
				}
				// Refresh is called before Invalidate so the redraw uses the new positions. It
				// also runs for the parts that cannot be moved.
				_gpOutput.Refresh();
				this.pnlPreview.Invalidate();
			}
		}

		private void frmInsertPortrait_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Runs on both OK and Cancel. It converts mm back to portrait units, 4 per mm, and
			// adds the page margin back. For example, 20 mm with margin 20 gives 100.
			_gpOutput.X = (float)((decimal)this._ptPageMargin.X + this.nudX.Value * 4);
			_gpOutput.Y = (float)((decimal)this._ptPageMargin.Y + this.nudY.Value * 4);
			_gpOutput.Size = new SizeF((float)this.nudWidth.Value * 4, (float)this.nudHeight.Value * 4);
			// Saves the portrait so a later insert with no Input can start from it.
			this.SaveTemporaryFile();
		}

		private void cmbRugas_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bNeedReflect)
				return;
			// The inverse of the mapping in Load: combo index plus 118.
			_gpOutput.Rugae = (char)(118 + this.cmbRugas.SelectedIndex);
			_gpOutput.Refresh();
			this.pnlPreview.Invalidate();
		}

		private void btnList_Click(object sender, EventArgs e)
		{
			frmPortraitList fpl = new frmPortraitList();
			fpl.CurrentValue = _gpOutput;
			// SelectedItem is never null here because Load selects index 0.
			fpl.PartName = this.cmbParts.SelectedItem.ToString();
			fpl.Both = this.chkBoth.Checked;
			DialogResult dr = fpl.ShowDialog(this);
			if (dr == DialogResult.OK)
				this.hsbSelect.Value = fpl.Index;
		}

		private void btnResetSize_Click(object sender, EventArgs e)
		{
			// FormClosing recomputes Size from the numeric fields, so the size kept after closing
			// is 30 * 4 = 120 per side.
			_gpOutput.Size = new SizeF(100, 100);
			this.nudWidth.Value = this.nudHeight.Value = 30;
		}
	}
}
