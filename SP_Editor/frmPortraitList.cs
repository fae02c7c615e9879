/*
 * Shows a dialog in which the user picks one variant of a single portrait part, such as hair, an
 * eye or the mustache, from a grid of 74x74 previews. The caller sets PartName, CurrentValue and,
 * for eyes and ears, Both before the form loads, then reads Index after it closes. On load,
 * LoadData draws each variant inside the whole current portrait into imageList1, and
 * LoadData_Single draws each variant alone into imageList2. Both loaders preselect the current
 * variant. The check box swaps which list the grid shows. After load, each selection change
 * rewrites Index through imageListBox1_SelectedIndexChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MyGraphics;

namespace SP_Editor
{
	/// <summary>
	/// 头像部件选择窗体
	/// </summary>
	public class frmPortraitList : System.Windows.Forms.Form
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The grid shows either imageList1 or imageList2, and its SelectedIndex is the list
		/// position of a variant.
		/// </summary>
		private ElnoRa.ImageListBox imageListBox1;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkShowOthers;
		/// <summary>
		/// Holds whole-portrait previews, one per variant, in the same order as imageList2, so a
		/// position means the same variant in either list.
		/// </summary>
		private System.Windows.Forms.ImageList imageList1;
		/// <summary>
		/// Holds previews of the part alone, built by LoadData_Single with the same per-part ranges
		/// and order as imageList1.
		/// </summary>
		private System.Windows.Forms.ImageList imageList2;

		/// <summary>
		/// 用于更改与此窗体关联的部件名称
		/// </summary>
		public string PartName
		{
			set
			{
				// Compared against the exact strings in the switch cases of both loaders; any
				// other name matches no case and leaves both image lists empty.
				_strPartName = value;
			}
		}
		/// <summary>
		/// 用于传入当前头像
		/// </summary>
		public MyGraphics.GPortrait CurrentValue
		{
			set
			{
				// Must be set before the form loads, because both loaders call Copy on it and a
				// null value throws there; the loaders read the part's current character from it
				// and draw only on copies.
				_gpCurrentValue = value;
			}
		}
		/// <summary>
		/// 用于设置当前操作是否为既能应用于左眼又能应用于右眼
		/// </summary>
		public bool Both
		{
			set
			{
				// Only the eye and ear cases read it: LoadData mirrors each variant onto the
				// opposite side, and LoadData_Single passes it on to DrawSinglePart.
				_bBoth = value;
			}
		}
		/// <summary>
		/// 获取选择单部件的序列号
		/// </summary>
		public int Index
		{
			get
			{
				// Read after the dialog closes; for parts other than head shapes it equals the
				// grid position, so the hair slot holding 238 yields 0.
				return _nIndex;
			}
		}

		private string _strPartName = ""; //当前窗体所显示的部件名
		private MyGraphics.GPortrait _gpCurrentValue; //选择前的部件的值
		private int _nIndex = -1; //选择后后的部件序列号
		/// <summary>
		/// Kept false while the loaders set SelectedIndex, so the change handler cannot overwrite
		/// the _nIndex they computed.
		/// </summary>
		private bool _bNeedReflect = true; //操作imageListBox1的SelectedIndexChanged事件时是否需要反映相关参数
		private bool _bBoth; //当前操作是否为既能应用于左眼又能应用于右眼

		public frmPortraitList()
		{
			InitializeComponent();
			// Gives btnOK the default-button look; the designer also makes it the AcceptButton, so
			// Enter confirms.
			this.btnOK.NotifyDefault(true);
		}

		/// <summary>
		/// 载入部件列表
		/// </summary>
		private void frmPortraitList_Load(object sender, System.EventArgs e)
		{			
			this.Text = "局部偏差列表 - " + _strPartName;

			// Order matters: reflection stays off while both loaders preset _nIndex and
			// SelectedIndex from the current value, and is turned back on before the handler below
			// runs once by hand.
			_bNeedReflect = false;
			LoadData();
			LoadData_Single();
			_bNeedReflect = true;
			// Index reports the loaded selection as a pick in the list reports it: head shapes
			// one above the list position, as frmInsertPortrait counts them.
			imageListBox1_SelectedIndexChanged(null, null);
			// The designer leaves the box unchecked, so this assignment raises CheckedChanged,
			// which first attaches imageList1 to the grid; until then the grid has no image list.
			chkShowOthers.Checked = true;
			imageListBox1.Focus();
		}
		#region 将当前要选择的部件的全部可用部件加载到imageListBox1中
		/// <summary>
		/// 将当前要选择的部件的全部可用部件加载到imageListBox1中
		/// </summary>
		private void LoadData()
		{
			Bitmap bmp = null;
			// Clearing first drops any earlier previews; each case then appends variants in
			// position order, and the slot count differs by part.
			imageList1.Images.Clear();
			Rectangle recArea = new Rectangle(0,0,74,74);
			// Uses a black, fixed-size copy placed at the origin, so each preview is the current
			// portrait with only the chosen part swapped, drawn over the full 74x74 cell.
			MyGraphics.GPortrait gpTemp = (GPortrait)_gpCurrentValue.Copy();			
			gpTemp.ForeColor = Color.Black;
			gpTemp.Size = new SizeF(74, 74); //尺寸固定
			gpTemp.Location = new Point(0, 0); //位置固定

			switch (_strPartName)
			{
				case "头部形状":
					// The loop runs i from 1 to 54 and draws Head 191+i-1, so position p shows
					// Head 191+p; for example, Head 195 presets position 4.
					_nIndex = _gpCurrentValue.Head - 191; //处理当前头部形状序列号
					for (int i = 191 - 191 + 1; i <= 245 - 191; i++)
					{
						gpTemp.Head = (char)(191 + i - 1);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "头发":
					//处理当前头发序列号
					if (_gpCurrentValue.Hair == 238) 
					{
						// Position 0 holds value 238, drawn first by the loop below; positions
						// 1..109 hold 128..236, so Hair 130 maps to position 3.
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Hair - 127;
					}
					for (int i = 0; i <= 236 - 127; i++)
					{
						if (i == 0)
						{
							gpTemp.Hair = (char)238;
						}
						else
						{
							gpTemp.Hair = (char)(128 + i - 1);
						}
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "前刘海":
					// Values 32..118 map straight to positions 0..86, so Bang 40 presets position
					// 8.
					_nIndex = _gpCurrentValue.Bang - 32; //处理当前前刘海序列号
					for (int i = 32 - 32; i <= 118 - 32; i++)
					{
						gpTemp.Bang = (char)(32 + i);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "眉毛":
					// Values 32..97 map straight to positions 0..65.
					_nIndex = _gpCurrentValue.Brow - 32; //处理当前眉毛序列号
					for (int i = 32 - 32; i <= 97 - 32; i++)
					{
						gpTemp.Brow = (char)(32 + i);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "右眼":
					//处理当前右眼序列号
					if (_gpCurrentValue.RightEye == 224) 
					{
						// Eyes put 224 at position 0 and 128..223 at positions 1..96; the left-eye
						// case below uses the same layout.
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEye - 127;
					}
					// With Both set, the second loop also copies each variant to the left eye so
					// the preview shows the pair; otherwise only the right eye changes.
					if (!_bBoth)
					{
						for (int i = 0; i <= 223 - 127; i++)
						{
							if (i == 0)
							{
								gpTemp.RightEye = (char)224;
							}
							else
							{
								gpTemp.RightEye = (char)(128 + i - 1);
							}
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					else
					{
						for (int i = 0; i <= 223 - 127; i++)
						{
							if (i == 0)
							{
								gpTemp.RightEye = (char)224;
							}
							else
							{
								gpTemp.RightEye = (char)(128 + i - 1);
							}
							gpTemp.LeftEye = gpTemp.RightEye;//左右眼同步
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					break;
				case "左眼":
					//处理当前左眼序列号
					if (_gpCurrentValue.LeftEye == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEye - 127;
					}
					if (!_bBoth)
					{
						for (int i = 0; i <= 223 - 127; i++)
						{
							if (i == 0)
							{
								gpTemp.LeftEye = (char)224;
							}
							else
							{
								gpTemp.LeftEye = (char)(128 + i - 1);
							}
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					else
					{
						for (int i = 0; i <= 223 - 127; i++)
						{
							if (i == 0)
							{
								gpTemp.LeftEye = (char)224;
							}
							else
							{
								gpTemp.LeftEye = (char)(128 + i - 1);
							}
							gpTemp.RightEye = gpTemp.LeftEye;//左右眼同步
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					break;
				case "右耳":
					//处理当前右耳序列号
					if (_gpCurrentValue.RightEar == 224) 
					{
						// Ears put 224 at position 0 and 241..254 at positions 1..14, so RightEar
						// 243 maps to position 3.
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEar - 240;
					}
					if (!_bBoth)
					{
						for (int i = 0; i <= 255 - 241; i++)
						{
							if (i == 0)
							{
								gpTemp.RightEar = (char)224;
							}
							else
							{
								gpTemp.RightEar = (char)(241 + i - 1);
							}
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					else
					{
						for (int i = 0; i <= 255 - 241; i++)
						{
							if (i == 0)
							{
								gpTemp.RightEar = (char)224;
							}
							else
							{
								gpTemp.RightEar = (char)(241 + i - 1);
							}
							// Mirrors the right-ear variant onto the left ear when Both is set, as
							// the eye cases do.
							gpTemp.LeftEar = gpTemp.RightEar;
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					break;
				case "左耳":
					//处理当前左耳序列号
					if (_gpCurrentValue.LeftEar == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEar - 240;
					}
					if (!_bBoth)
					{
						for (int i = 0; i <= 255 - 241; i++)
						{
							if (i == 0)
							{
								gpTemp.LeftEar = (char)224;
							}
							else
							{
								gpTemp.LeftEar = (char)(241 + i - 1);
							}
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					else
					{
						for (int i = 0; i <= 255 - 241; i++)
						{
							if (i == 0)
							{
								gpTemp.LeftEar = (char)224;
							}
							else
							{
								gpTemp.LeftEar = (char)(241 + i - 1);
							}
							gpTemp.RightEar = gpTemp.LeftEar;
							gpTemp.Refresh();

							bmp = new Bitmap(74, 74);
							Graphics g = Graphics.FromImage(bmp);
							g.FillRectangle(Brushes.White, recArea);
							gpTemp.Draw(recArea, g);
							imageList1.Images.Add(bmp);
							bmp = null;
						}
					}
					break;
				case "鼻":
					// Values 32..75 map straight to positions 0..43.
					_nIndex = _gpCurrentValue.Nose - 32; //处理当前鼻序列号
					for (int i = 32 - 32; i <= 75 - 32; i++)
					{
						gpTemp.Nose = (char)(32 + i);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "嘴":
					// Values 32..104 map straight to positions 0..72.
					_nIndex = _gpCurrentValue.Mouth - 32; //处理当前嘴序列号
					for (int i = 32 - 32; i <= 104 - 32; i++)
					{
						gpTemp.Mouth = (char)(32 + i);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "胡须":
					//处理当前胡须序列号
					if (_gpCurrentValue.Mustache == 'l') 
					{
						// Position 0 holds the 'l' value; positions 1..32 hold 76..107, so
						// Mustache 80 maps to position 5.
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Mustache - 75;
					}
					for (int i = 0; i <= 108 - 76; i++)
					{
						if (i == 0)
						{
							gpTemp.Mustache = (char)'l';
						}
						else
						{
							gpTemp.Mustache = (char)(76 + i - 1);
						}
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "眼镜":
					// Glasses has no special slot: i from 0 to 20 draws 102+i, so position equals
					// Glasses-102 and Glasses 105 presets position 3.
					_nIndex = _gpCurrentValue.Glasses - 102; //处理当前眼镜序列号
					for (int i = 0; i <= 123 - 103; i++)
					{
						gpTemp.Glasses = (char)(103 + i - 1);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "其他":
					// Follows the glasses pattern: positions 0..11 hold 108..119, so Other 110
					// presets position 2.
					_nIndex = _gpCurrentValue.Other - 108; //处理当前其他序列号
					for (int i = 0; i <= 120 - 109; i++)
					{
						gpTemp.Other = (char)(109 + i - 1);
						gpTemp.Refresh();

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.Draw(recArea, g);
						imageList1.Images.Add(bmp);
						bmp = null;
					}
					break;
			}

			// Selects the current variant; reflection is off during load, so _nIndex keeps the
			// value just computed.
			imageListBox1.SelectedIndex = _nIndex;
		}
		#endregion
		#region 将当前要选择的部件的单个可用部件加载到imageList2中
		//将当前要选择的部件的单个可用部件加载到imageList2中
		/// <summary>
		/// 将当前要选择的部件的单个可用部件加载到imageList2中
		/// </summary>
		private void LoadData_Single()
		{
			Bitmap bmp = null;
			// Uses the same ranges and positions as LoadData, but each cell draws only the part
			// through DrawSinglePart instead of the whole portrait.
			imageList2.Images.Clear();
			char chrPartValue = '\0';
			Rectangle recArea = new Rectangle(0,0,74,74);
			// Only Size is fixed here, and it is passed to DrawSinglePart as the drawing size;
			// ForeColor and Location keep the copied portrait's values.
			MyGraphics.GPortrait gpTemp = (GPortrait)_gpCurrentValue.Copy();			
			gpTemp.Size = new SizeF(74, 74); //尺寸固定

			switch (_strPartName)
			{
				case "头部形状":
					// Recomputes _nIndex with the same formula as LoadData, so this second preset
					// selects the same position again.
					_nIndex = _gpCurrentValue.Head - 191; //处理当前头部形状序列号
					for (int i = 191 - 191 + 1; i <= 245 - 191; i++)
					{
						chrPartValue = (char)(191 + i - 1);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None; //消除系统自动给图片添加效果而产生的蒙布效果
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "头发":
					//处理当前头发序列号
					if (_gpCurrentValue.Hair == 238) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.Hair - 127;
					}
					for (int i = 0; i <= 236 - 127; i++)
					{
						if (i == 0)
						{
							chrPartValue = (char)238;
						}
						else
						{
							chrPartValue = (char)(128 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None; //消除系统自动给图片添加效果而产生的蒙布效果
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "前刘海":
					_nIndex = _gpCurrentValue.Bang - 32; //处理当前前刘海序列号
					for (int i = 32 - 32; i <= 118 - 32; i++)
					{
						chrPartValue = (char)(32 + i);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None; //消除系统自动给图片添加效果而产生的蒙布效果
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "眉毛":
					_nIndex = _gpCurrentValue.Brow - 32; //处理当前眉毛序列号
					for (int i = 32 - 32; i <= 97 - 32; i++)
					{
						chrPartValue = (char)(32 + i);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "右眼":
					//处理当前右眼序列号
					if (_gpCurrentValue.RightEye == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEye - 127;
					}
					
					for (int i = 0; i <= 223 - 127; i++)
					{
						if (i == 0)
						{
							chrPartValue = (char)224;
						}
						else
						{
							chrPartValue = (char)(128 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						// The Both flag reaches DrawSinglePart only in the eye and ear cases;
						// every other part passes false.
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, _bBoth);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "左眼":
					//处理当前左眼序列号
					if (_gpCurrentValue.LeftEye == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEye - 127;
					}

					for (int i = 0; i <= 223 - 127; i++)
					{
						if (i == 0)
						{
							chrPartValue = (char)224;
						}
						else
						{
							chrPartValue = (char)(128 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, _bBoth);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "右耳":
					//处理当前右耳序列号
					if (_gpCurrentValue.RightEar == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.RightEar - 240;
					}

					for (int i = 0; i <= 255 - 241; i++)
					{
						if (i == 0)
						{
							chrPartValue = (char)224;
						}
						else
						{
							chrPartValue = (char)(241 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, _bBoth);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "左耳":
					//处理当前左耳序列号
					if (_gpCurrentValue.LeftEar == 224) 
					{
						_nIndex = 0;
					}
					else
					{
						_nIndex = _gpCurrentValue.LeftEar - 240;
					}

					for (int i = 0; i <= 255 - 241; i++)
					{
						if (i == 0)
						{
							chrPartValue = (char)224;
						}
						else
						{
							chrPartValue = (char)(241 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, _bBoth);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "鼻":
					_nIndex = _gpCurrentValue.Nose - 32; //处理当前鼻序列号
					for (int i = 32 - 32; i <= 75 - 32; i++)
					{
						chrPartValue = (char)(32 + i);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "嘴":
					_nIndex = _gpCurrentValue.Mouth - 32; //处理当前嘴序列号
					for (int i = 32 - 32; i <= 104 - 32; i++)
					{
						chrPartValue = (char)(32 + i);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "胡须":
					//处理当前胡须序列号
					if (_gpCurrentValue.Mustache== 'l') 
					{
						_nIndex = 0;
					}
					else
					{
						// Uses the same mapping as LoadData: 'l' is position 0, and 76..107 are
						// positions 1..32.
						_nIndex = _gpCurrentValue.Mustache - 75;
					}

					for (int i = 0; i <= 108 - 76; i++)
					{
						if (i == 0)
						{
							chrPartValue = 'l';
						}
						else
						{
							chrPartValue = (char)(76 + i - 1);
						}

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "眼镜":
					_nIndex = _gpCurrentValue.Glasses - 102; //处理当前眼镜序列号
					for (int i = 0; i <= 123 - 103; i++)
					{
						chrPartValue = (char)(103 + i - 1);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
				case "其他":
					_nIndex = _gpCurrentValue.Other - 108; //处理当前其他序列号
					for (int i = 0; i <= 120 - 109; i++)
					{
						chrPartValue = (char)(109 + i - 1);

						bmp = new Bitmap(74, 74);
						Graphics g = Graphics.FromImage(bmp);
						g.FillRectangle(Brushes.White, recArea);
						gpTemp.DrawSinglePart(g, gpTemp.Size, _strPartName, chrPartValue, false);
						imageList2.Images.Add(bmp);
						bmp = null;
					}
					break;
			}

			// Selects the same position LoadData already chose, since both loaders derive _nIndex
			// the same way.
			imageListBox1.SelectedIndex = _nIndex;
		}
		#endregion

		//根据选择设置选择号reflectImpName转换为GPortrait类可接受的部件序列号
		private void imageListBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skipped during load so the preset _nIndex is not replaced while the lists are being
			// built.
			if (!_bNeedReflect)
			{
				return;
			}
			// For example, position 4 of the head list yields Index 5, while position 4 of the
			// hair list yields 4.
			if (_strPartName == "头部形状")
			{
				_nIndex = imageListBox1.SelectedIndex + 1; //SelectedIndex比reflectImpName少1
			}
			else
			{
				_nIndex = imageListBox1.SelectedIndex; //SelectedIndex与reflectImpName的相同
			}
		}

		/// <summary>
		/// 相当于按下OK钮
		/// </summary>
		private void imageListBox1_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A double-click confirms the current selection just as btnOK does; _nIndex already
			// holds that selection from the change handler.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}

		//选择显示各部件状态的组件
		private void chkShowOthers_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both lists are fully built at load, so switching only reassigns the source, and a
			// position names the same variant in either list.
			if (chkShowOthers.Checked)
			{
				imageListBox1.Images = imageList1; //显示各部件的组合效果
			}
			else
			{
				imageListBox1.Images = imageList2; //显示低部件自身的效果
			}
			// Hands focus back to the grid after the check box takes it.
			imageListBox1.Focus();
		}

		#region 窗体自动生成的代码
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns imageList1 and imageList2, which the designer created with it,
				// so disposing components releases both lists.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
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

		#endregion
	}
}
