/*
 * Builds a dialog that lets the user pick one variant of a single portrait part and shows each
 * variant as a 74x74 thumbnail. The caller sets PartName, CurrentValue and Both before the form
 * loads. On Load, two loaders render every code for that part into two image lists: imageList1
 * holds whole-portrait previews and imageList2 holds the lone part. Both loaders compute the
 * current variant's list position into _nIndex and select it. The checkbox swaps which list the
 * box shows, and Index reports the final selection after the user confirms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
	/// <summary>
	/// Usage order: set PartName, CurrentValue and, for eyes or ears, Both, then show the form
	/// modally and read Index once it returns OK. The setters are read only in the Load handler, so
	/// changes made after loading have no effect.
	/// </summary>
	public class frmPortraitList : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shows whichever of imageList1 or imageList2 chkShowOthers selects. Its SelectedIndex is
		/// a position in that list, and both lists keep the same order.
		/// </summary>
		private ElnoRa.ImageListBox imageListBox1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkShowOthers;
		/// <summary>
		/// Holds the whole-portrait thumbnails filled by LoadData. The container in components owns
		/// it, so Dispose releases it.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Holds the single-part thumbnails filled by LoadData_Single, in the same positions as
		/// imageList1.
		/// </summary>
		private System.Windows.Forms.ImageList imageList2;

		/// <summary>
		/// Must equal one of the case labels in the loaders exactly; any other value adds no
		/// images. LoadData_Single also passes it to DrawSinglePart as the part selector.
		/// </summary>
		public string PartName
		{
			set
			{
				_strPartName = value;

			}
		}

		private string _strPartName = "";

		/// <summary>
		/// Must be non-null before Load, because LoadData calls Copy on it at once. The form only
		/// reads its part codes and assigns none of its properties.
		/// </summary>
		public MyGraphics.GPortrait CurrentValue
		{
			set
			{
				_gpCurrentValue = value;
			}
		}

		private MyGraphics.GPortrait _gpCurrentValue = null;

		/// <summary>
		/// Read only by the eye and ear branches. LoadData mirrors the variant onto the opposite
		/// side, and LoadData_Single passes it to DrawSinglePart.
		/// </summary>
		public bool Both
		{

			set
			{
				_bBoth = value;
			}
		}

		private bool _bBoth = false;


		/// <summary>
		/// This is the chosen variant's position in the list, not its part code. Each part maps
		/// positions to codes differently in the loaders. For the head, it is the position plus one.
		/// </summary>
		public int Index
		{
			get
			{
				return _nIndex;
			}
		}
		/// <summary>
		/// Starts at -1. The loaders leave it unchanged when PartName matches none of their cases.
		/// </summary>
		private int _nIndex = -1;

		/// <summary>
		/// While false, imageListBox1_SelectedIndexChanged returns at once, so selections set by
		/// the loaders cannot rewrite _nIndex through the handler.
		/// </summary>
		private bool _bNeedReflect = true;

		private System.ComponentModel.IContainer components = null;

		public frmPortraitList()
		{
			InitializeComponent();

			// Gives btnOK the default-button look from the start, matching AcceptButton set in
			// InitializeComponent.
			btnOK.NotifyDefault(true);
		}

		#region 窗口事件
		private void frmPortraitList_Load(object sender, System.EventArgs e)
		{
			this.Text = "局部偏差列表 - " + _strPartName;

			// Loading order matters: the flag is cleared, both lists are built, the flag is
			// restored, and then the handler runs once by hand. This way Index comes from the
			// list's real selection, including the head's plus-one offset.
			_bNeedReflect = false;
			LoadData();
			LoadData_Single();
			_bNeedReflect = true;
			imageListBox1_SelectedIndexChanged(null, null);

			// The designer leaves the box unchecked, so this assignment raises CheckedChanged,
			// which attaches imageList1. Until then the list box has no Images.
			chkShowOthers.Checked = true;
			imageListBox1.Focus();
		}
		#endregion 窗口事件

		#region 加载数据
		/// <summary>
		/// Renders every code for the chosen part onto a copy of the current portrait, so each
		/// thumbnail shows the whole face with that one part changed. Thumbnails are added in
		/// position order.
		/// </summary>
		private void LoadData()
		{
			Bitmap objBitmap = null;

			imageList1.Images.Clear();

			Rectangle objRect = new Rectangle(0, 0, 74, 74);
			// The copy is drawn in black at 74x74 from the origin, so it fills each thumbnail
			// exactly. The portrait's other parts stay as they are.
			GPortrait objPortrait = (GPortrait)_gpCurrentValue.Copy();

			objPortrait.ForeColor = System.Drawing.Color.Black;
			objPortrait.Size = new System.Drawing.SizeF(74, 74);
			objPortrait.Location = System.Drawing.Point.Empty;

			// Each case sets _nIndex from the current code using the same mapping its loop uses to
			// turn positions into codes. LoadData_Single repeats these mappings, and they must
			// stay identical in both methods.
			switch (_strPartName)
			{
				case "头部形状":

					// Head codes run from 0xBF to 0xF4, giving 54 images. Code 0xBF maps to
					// position 0; for example, 0xC1 maps to 2.
					_nIndex = _gpCurrentValue.Head - (char)0xBF;

					for (int i = 1; i <= 54; i++)
					{
						objPortrait.Head = (char)(0xBF + i - 1);
						// Refresh is called after each part assignment and before Draw.
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "头发":

					// Code 0xEE is placed first at position 0. Codes 0x80 to 0xEC fill positions 1
					// to 109; for example, 0x85 - 0x7F = 6, which matches the loop's 0x80 + 6 - 1.
					if (_gpCurrentValue.Hair == (char)0xEE)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Hair - (char)0x7F;
					}

					for (int i = 0; i <= 109; i++)
					{
						if (i == 0)
						{
							objPortrait.Hair = (char)0xEE;
						}
						else
						{
							objPortrait.Hair = (char)(0x80 + i - 1);
						}

						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "前刘海":

					// Fringe codes run from 0x20 to 0x76, giving 87 images. Position equals code
					// minus 0x20; for example, 0x25 maps to 5.
					_nIndex = _gpCurrentValue.Bang - (char)0x20;

					for (int i = 0; i <= 86; i++)
					{
						objPortrait.Bang = (char)(0x20 + i);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "眉毛":

					// Brow codes run from 0x20 to 0x61, giving 66 images. Position equals code
					// minus 0x20.
					_nIndex = _gpCurrentValue.Brow - (char)0x20;

					for (int i = 0; i <= 65; i++)
					{
						objPortrait.Brow = (char)(0x20 + i);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "右眼":

					// Code 0xE0 takes position 0. Codes 0x80 to 0xDF take positions 1 to 96; for
					// example, 0x81 maps to 2.
					if (_gpCurrentValue.RightEye == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEye - (char)0x7F;
					}

					// With Both false, only this eye changes. Otherwise the other eye is set to
					// the same code in each thumbnail, so the pair is previewed together.
					if (!_bBoth)
					{
						for (int i = 0; i <= 96; i++)
						{
							if (i == 0)
							{
								objPortrait.RightEye = (char)0xE0;
							}
							else
							{
								objPortrait.RightEye = (char)(0x80 + i - 1);
							}
						
							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}
					else
					{
						for (int i = 0; i <= 96; i++)
						{
							if (i == 0)
							{
								objPortrait.RightEye = (char)0xE0;
							}
							else
							{
								objPortrait.RightEye = (char)(0x80 + i - 1);
							}

							objPortrait.LeftEye = objPortrait.RightEye;
							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}

					break;
				case "左眼":

					// Uses the same mapping as the right eye: 0xE0 maps to 0, and 0x80 to 0xDF map
					// to positions 1 to 96.
					if (_gpCurrentValue.LeftEye == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEye - (char)0x7F;
					}

					if (!_bBoth)
					{
						for (int i = 0; i <= 96; i++)
						{
							if (i == 0)
							{
								objPortrait.LeftEye = (char)0xE0;
							}
							else
							{
								objPortrait.LeftEye = (char)(0x80 + i - 1);
							}

							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}
					else
					{
						for (int i = 0; i <= 96; i++)
						{
							if (i == 0)
							{
								objPortrait.LeftEye = (char)0xE0;
							}
							else
							{
								objPortrait.LeftEye = (char)(0x80 + i - 1);
							}

							objPortrait.RightEye = objPortrait.LeftEye;
							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}

					break;
				case "右耳":

					// Code 0xE0 takes position 0. Codes 0xF1 to 0xFE take positions 1 to 14,
					// because subtracting 0xF0 turns 0xF1 into 1, giving 15 images.
					if (_gpCurrentValue.RightEar == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEar - (char)0xF0;
					}

					if (!_bBoth)
					{
						for (int i = 0; i <= 14; i++)
						{
							if (i == 0)
							{
								objPortrait.RightEar = (char)0xE0;
							}
							else
							{
								objPortrait.RightEar = (char)(0xF1 + i - 1);
							}

							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}
					else
					{
						for (int i = 0; i <= 14; i++)
						{
							if (i == 0)
							{
								objPortrait.RightEar = (char)0xE0;
							}
							else
							{
								objPortrait.RightEar = (char)(0xF1 + i - 1);
							}

							// In Both mode the left ear mirrors each right-ear code.
							objPortrait.LeftEar = objPortrait.RightEar;
							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}

					break;
				case "左耳":

					if (_gpCurrentValue.LeftEar == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEar - (char)0xF0;
					}

					if (!_bBoth)
					{
						for (int i = 0; i <= 14; i++)
						{
							if (i == 0)
							{
								objPortrait.LeftEar = (char)0xE0;
							}
							else
							{
								objPortrait.LeftEar = (char)(0xF1 + i - 1);
							}

							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}
					else
					{
						for (int i = 0; i <= 14; i++)
						{
							if (i == 0)
							{
								objPortrait.LeftEar = (char)0xE0;
							}
							else
							{
								objPortrait.LeftEar = (char)(0xF1 + i - 1);
							}

							// In Both mode the right ear mirrors each left-ear code.
							objPortrait.RightEar = objPortrait.LeftEar;
							objPortrait.Refresh();

							objBitmap = new Bitmap(74, 74);

							Graphics g = Graphics.FromImage(objBitmap);

							g.FillRectangle(System.Drawing.Brushes.White, objRect);
							objPortrait.Draw(objRect, g);

							this.imageList1.Images.Add(objBitmap);

							objBitmap = null;
						}
					}

					break;
				case "鼻":

					// Nose codes run from 0x20 to 0x4B, giving 44 images.
					_nIndex = _gpCurrentValue.Nose - (char)0x20;

					for (int i = 0; i <= 43; i++)
					{
						objPortrait.Nose = (char)(0x20 + i);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "嘴":

					// Mouth codes run from 0x20 to 0x68, giving 73 images.
					_nIndex = _gpCurrentValue.Mouth - (char)0x20;

					for (int i = 0; i <= 72; i++)
					{
						objPortrait.Mouth = (char)(0x20 + i);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "胡须":

					// 'l' is position 0. Codes 'L' to 'k' fill positions 1 to 32; for example, 'M'
					// - 'K' = 2.
					if (_gpCurrentValue.Mustache == 'l')
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Mustache - 'K';
					}

					for (int i = 0; i <= 32; i++)
					{
						if (i == 0)
						{
							objPortrait.Mustache = 'l';
						}
						else
						{
							objPortrait.Mustache = (char)('L' + i - 1);
						}

						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "眼镜":

					// The loop starts at 'g' + 0 - 1 = 'f', so codes 'f' to 'z' give 21 images,
					// with 'f' at position 0.
					_nIndex = _gpCurrentValue.Glasses - 'f';

					for (int i = 0; i <= 20; i++)
					{
						objPortrait.Glasses = (char)('g' + i - 1);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "其他":

					// Codes run from 'l' (at i = 0) to 'w', giving 12 images. Position equals code
					// minus 'l'.
					_nIndex = _gpCurrentValue.Other - 'l';

					for (int i = 0; i <= 11; i++)
					{
						objPortrait.Other = (char)('m' + i - 1);
						objPortrait.Refresh();

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.Draw(objRect, g);

						this.imageList1.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				// An unmatched part name adds no images and leaves _nIndex as it was.
				default:

					break;

			}

			// Selects the current variant. LoadData_Single computes the same position, so the
			// selection does not move when it runs next.
			this.imageListBox1.SelectedIndex = _nIndex;
		}

		/// <summary>
		/// Builds imageList2 in the same positions as imageList1. It draws only the part itself by
		/// passing each code to DrawSinglePart instead of assigning it to the portrait.
		/// </summary>
		private void LoadData_Single()
		{
			Bitmap objBitmap = null;

			imageList2.Images.Clear();

			char cPart = (char)0x00;

			Rectangle objRect = new Rectangle(0, 0, 74, 74);
			// Unlike LoadData, ForeColor and Location stay as copied. The copy's part codes are
			// never assigned here.
			GPortrait objPortrait = (GPortrait)_gpCurrentValue.Copy();

			objPortrait.Size = new System.Drawing.SizeF(74, 74);

			switch (_strPartName)
			{
				case "头部形状":

					_nIndex = _gpCurrentValue.Head - (char)0xBF;

					for (int i = 1; i <= 54; i++)
					{
						cPart = (char)(0xBF + i - 1);
	
						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						// SmoothingMode is set to None only in the head, hair and fringe branches.
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						// The last argument is false for every part except the eyes and ears,
						// which pass _bBoth.
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "头发":

					if (_gpCurrentValue.Hair == (char)0xEE)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Hair - (char)0x7F;
					}

					for (int i = 0; i <= 109; i++)
					{
						if (i == 0)
						{
							cPart = (char)0xEE;
						}
						else
						{
							cPart = (char)(0x80 + i - 1);
						}

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "前刘海":

					_nIndex = _gpCurrentValue.Bang - (char)0x20;

					for (int i = 0; i <= 86; i++)
					{
						cPart = (char)(0x20 + i);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "眉毛":

					_nIndex = _gpCurrentValue.Brow - (char)0x20;

					for (int i = 0; i <= 65; i++)
					{
						cPart = (char)(0x20 + i);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "右眼":

					if (_gpCurrentValue.RightEye == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEye - (char)0x7F;
					}

					for (int i = 0; i <= 96; i++)
					{
						if (i == 0)
						{
							cPart = (char)0xE0;
						}
						else
						{
							cPart = (char)(0x80 + i - 1);
						}
	
						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						// For eyes and ears, _bBoth decides whether DrawSinglePart draws one side
						// or the pair.
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, _bBoth);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "左眼":

					if (_gpCurrentValue.LeftEye == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEye - (char)0x7F;
					}

					for (int i = 0; i <= 96; i++)
					{
						if (i == 0)
						{
							cPart = (char)0xE0;
						}
						else
						{
							cPart = (char)(0x80 + i - 1);
						}

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, _bBoth);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "右耳":

					if (_gpCurrentValue.RightEar == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEar - (char)0xF0;
					}

					for (int i = 0; i <= 14; i++)
					{
						if (i == 0)
						{
							cPart = (char)0xE0;
						}
						else
						{
							cPart = (char)(0xF1 + i - 1);
						}

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, _bBoth);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "左耳":

					if (_gpCurrentValue.LeftEar == (char)0xE0)
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEar - (char)0xF0;
					}

					for (int i = 0; i <= 14; i++)
					{
						if (i == 0)
						{
							cPart = (char)0xE0;
						}
						else
						{
							cPart = (char)(0xF1 + i - 1);
						}

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, _bBoth);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "鼻":

					_nIndex = _gpCurrentValue.Nose - (char)0x20;

					for (int i = 0; i <= 43; i++)
					{
						cPart = (char)(0x20 + i);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "嘴":

					_nIndex = _gpCurrentValue.Mouth - (char)0x20;

					for (int i = 0; i <= 72; i++)
					{
						cPart = (char)(0x20 + i);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "胡须":

					if (_gpCurrentValue.Mustache == 'l')
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Mustache - 'K';
					}

					for (int i = 0; i <= 32; i++)
					{
						if (i == 0)
						{
							cPart = 'l';
						}
						else
						{
							cPart = (char)('L' + i - 1);
						}

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "眼镜":

					_nIndex = _gpCurrentValue.Glasses - 'f';

					for (int i = 0; i <= 20; i++)
					{
						cPart = (char)('g' + i - 1);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				case "其他":

					_nIndex = _gpCurrentValue.Other - 'l';

					for (int i = 0; i <= 11; i++)
					{
						cPart = (char)('m' + i - 1);

						objBitmap = new Bitmap(74, 74);

						Graphics g = Graphics.FromImage(objBitmap);

						g.FillRectangle(System.Drawing.Brushes.White, objRect);
						objPortrait.DrawSinglePart(g, objPortrait.Size, _strPartName, cPart, false);

						this.imageList2.Images.Add(objBitmap);

						objBitmap = null;
					}

					break;
				default:

					break;

			}

			// Repeats the selection, because _nIndex was recomputed above with the same result.
			this.imageListBox1.SelectedIndex = _nIndex;
		}
		#endregion 加载数据

		#region 列表框事件
		/// <summary>
		/// Converts the selected position into Index. It is skipped while _bNeedReflect is false
		/// during loading.
		/// </summary>
		private void imageListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (!_bNeedReflect)
			{
				return;
			}

			switch (_strPartName)
			{
				case "头部形状":
					// The head's list starts at code 0xBF, yet Index stores the position plus one.
					// For example, position 0 (0xBF) yields 1, and position 2 yields 3.
					_nIndex = imageListBox1.SelectedIndex + 1;

					break;
				default :
					// Every other part stores the bare position. For example, hair position 0
					// (0xEE) yields 0.
					_nIndex = imageListBox1.SelectedIndex;

					break;
				
			}
		}

		/// <summary>
		/// A double-click confirms like OK, using whatever Index the last selection change
		/// produced.
		/// </summary>
		private void imageListBox1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}
		#endregion 列表框事件

		#region 复选框
		/// <summary>
		/// Checked shows whole-portrait previews; unchecked shows the lone part. Since both lists
		/// share positions, the selection keeps its meaning across the swap.
		/// </summary>
		private void chkShowOthers_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkShowOthers.Checked)
			{
				imageListBox1.Images = this.imageList1;
			}
			else
			{
				imageListBox1.Images = this.imageList2;
			}

			imageListBox1.Focus();
		}
		#endregion 复选框

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container owns both ImageLists, so disposing it releases their
			// thumbnails.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Both ImageLists are created inside components. btnOK and btnCancel carry DialogResult
		/// values, so clicking either closes the modal form with that result. AcceptButton and
		/// CancelButton map Enter and Escape to them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.chkShowOthers = new System.Windows.Forms.CheckBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.imageListBox1 = new ElnoRa.ImageListBox();
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(241, 253);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(323, 253);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			this.label5.BackColor = System.Drawing.Color.Silver;
			this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label5.Location = new System.Drawing.Point(8, 244);
			this.label5.Margin = new System.Windows.Forms.Padding(3);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(394, 1);
			this.label5.TabIndex = 5;
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkShowOthers
			// 
			this.chkShowOthers.AutoSize = true;
			this.chkShowOthers.Location = new System.Drawing.Point(8, 222);
			this.chkShowOthers.Name = "chkShowOthers";
			this.chkShowOthers.Size = new System.Drawing.Size(114, 16);
			this.chkShowOthers.TabIndex = 1;
			this.chkShowOthers.Text = "显示其他特征(&S)";
			this.chkShowOthers.UseVisualStyleBackColor = true;
			this.chkShowOthers.CheckedChanged += new System.EventHandler(this.chkShowOthers_CheckedChanged);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(74, 74);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// imageListBox1
			// 
			this.imageListBox1.AutoScroll = true;
			this.imageListBox1.AutoScrollMinSize = new System.Drawing.Size(370, 0);
			this.imageListBox1.BackColor = System.Drawing.Color.White;
			this.imageListBox1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.imageListBox1.Images = null;
			this.imageListBox1.ItemsCountInGroup = 5;
			this.imageListBox1.ItemSize = new System.Drawing.Size(74, 74);
			this.imageListBox1.Location = new System.Drawing.Point(8, 8);
			this.imageListBox1.Name = "imageListBox1";
			this.imageListBox1.SelectedIndex = -1;
			this.imageListBox1.Size = new System.Drawing.Size(394, 208);
			this.imageListBox1.TabIndex = 0;
			this.imageListBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.imageListBox1_MouseDoubleClick);
			this.imageListBox1.SelectedIndexChanged += new System.EventHandler(this.imageListBox1_SelectedIndexChanged);
			// 
			// imageList2
			// 
			this.imageList2.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList2.ImageSize = new System.Drawing.Size(74, 74);
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmPortraitList
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(410, 288);
			this.Controls.Add(this.chkShowOthers);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.imageListBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmPortraitList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.frmPortraitList_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
