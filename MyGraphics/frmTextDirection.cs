/*
 * Dialog for choosing text direction: horizontal, or one of four vertical types. The user picks
 * one by clicking areas of a panel's background image. A click is tested against five fixed
 * rectangles. CheckItem moves the highlight frame and swaps the preview image. SetValue updates
 * VerticalText and VerticalType, and Invalidate makes the Paint handler draw the frame. On Load,
 * the incoming values are mapped back to one of the five items. The values change on each click,
 * so callers read them only when ShowDialog returns OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace MyGraphics
{
	#region frmTextDirection
	//----------------------------------------------------------------------------//
	// frmTextDirection															  //
	//----------------------------------------------------------------------------//
	public class frmTextDirection : System.Windows.Forms.Form
	{
		#region Members
		private Button btnOK;
		private Button btnCancel;
		private Panel pnlDirection;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private Panel pnlPreview;
		private ImageList imlPreview;
		#endregion

		#region Accessors
		public bool VerticalText
		{
			get
			{
				return _bVerticalText;
			}
			set
			{
				_bVerticalText=value;
			}
		}
		public VerticalTextType VerticalType
		{
			get
			{
				return _verticalType;
			}
			set
			{
				_verticalType=value;
			}
		}
		#endregion

		#region Variables
		/// <summary>
		/// Hit and highlight areas in pnlDirection client coordinates. They must line up with the
		/// panel's background image.
		/// </summary>
		private Rectangle _rtHorizontal=new Rectangle(8,10,127,26);
		private Rectangle _rtVertical_Esc900_Ori900=new Rectangle(8,39,32,65);
		private Rectangle _rtVertical_Esc2700_Ori2700=new Rectangle(49,39,45,65);
		private Rectangle _rtVertical_Esc0_Ori0=new Rectangle(8,107,127,26);
		private Rectangle _rtVertical_Esc2700_Ori0=new Rectangle(103,39,32,65);
		private Pen _penChecked=new Pen(SystemColors.ActiveCaption,2);
		private Rectangle _rtChecked;
		private bool _bVerticalText=false;
		private VerticalTextType _verticalType=VerticalTextType.Escapement2700_Orientation2700;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components = null;
		#endregion
		
		#region Interface Function
		/// <summary>
		/// MakeTransparent runs after InitializeComponent, because the bitmap is only assigned
		/// there.
		/// </summary>
		public frmTextDirection()
		{
			InitializeComponent();
			((Bitmap)pnlDirection.BackgroundImage).MakeTransparent(SystemColors.Control);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void frmTextDirection_Load(object sender, System.EventArgs e)
		{
			// Inset keeps the 2-pixel frame inside the highlight rectangle.
			_penChecked.Alignment=System.Drawing.Drawing2D.PenAlignment.Inset;
			if(!_bVerticalText) CheckItem(1);
			else
			{
				switch(_verticalType)
				{
					// Two vertical types share item 3, so either one shows the same highlight.
					case VerticalTextType.Escapement0_Orientation0:
					case VerticalTextType.Escapement900_0rientation2700:
						CheckItem(3);
						break;
					case VerticalTextType.Escapement2700_Orientation0:
						CheckItem(5);
						break;
					case VerticalTextType.Escapement2700_Orientation2700:
						CheckItem(2);
						break;
					case VerticalTextType.Escapement900_Orientation900:
						CheckItem(4);
						break;
				}
			}
		}
		private void pnlDirection_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.DrawRectangle(_penChecked,_rtChecked);
		}
		#endregion

		#region Other Function
		/// <summary>
		/// Items 4 and 5 use preview images 4 and 3, so list order and item numbers differ there.
		/// </summary>
		private void CheckItem(int nIndex)
		{
			switch(nIndex)
			{
				case 1:
					_rtChecked=_rtHorizontal;
					pnlPreview.BackgroundImage=imlPreview.Images[0];
					break;
				case 2:
					_rtChecked=_rtVertical_Esc2700_Ori2700;
					pnlPreview.BackgroundImage=imlPreview.Images[1];
					break;
				case 3:
					_rtChecked=_rtVertical_Esc0_Ori0;
					pnlPreview.BackgroundImage=imlPreview.Images[2];
					break;
				case 4:
					_rtChecked=_rtVertical_Esc900_Ori900;
					pnlPreview.BackgroundImage=imlPreview.Images[4];
					break;
				case 5:
					_rtChecked=_rtVertical_Esc2700_Ori0;
					pnlPreview.BackgroundImage=imlPreview.Images[3];
					break;
			}
			// Shrinks the frame 2 units on each side. Example: horizontal (8,10,127,26) becomes
			// (10,12,123,22).
			_rtChecked.Inflate(-2,-2);
		}
		private void SetValue(int nIndex)
		{
			switch(nIndex)
			{
				case 1:
					_bVerticalText=false;
					break;
				case 2:
					_bVerticalText=true;
					_verticalType=VerticalTextType.Escapement2700_Orientation2700;
					break;
				case 3:
					_bVerticalText=true;
					_verticalType=VerticalTextType.Escapement0_Orientation0;
					_verticalType=VerticalTextType.Escapement900_0rientation2700;
					break;
				case 4:
					_bVerticalText=true;
					_verticalType=VerticalTextType.Escapement900_Orientation900;
					break;
				case 5:
					_bVerticalText=true;
					_verticalType=VerticalTextType.Escapement2700_Orientation0;
					break;
			}
		}
		#endregion

		#region Event
		/// <summary>
		/// Left-button clicks only. The rectangles are tested in order, and a click outside all of
		/// them changes nothing.
		/// </summary>
		private void pnlDirection_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==MouseButtons.Left)
			{
				Point pt=new Point(e.X,e.Y);
				if(_rtHorizontal.Contains(pt))
				{
					CheckItem(1);
					SetValue(1);
					pnlDirection.Invalidate();
				}
				else if(_rtVertical_Esc2700_Ori2700.Contains(pt))
				{
					CheckItem(2);
					SetValue(2);
					pnlDirection.Invalidate();
				}
				else if(_rtVertical_Esc0_Ori0.Contains(pt))
				{
					CheckItem(3);
					SetValue(3);
					pnlDirection.Invalidate();
				}
				else if(_rtVertical_Esc900_Ori900.Contains(pt))
				{
					CheckItem(4);
					SetValue(4);
					pnlDirection.Invalidate();
				}
				else if(_rtVertical_Esc2700_Ori0.Contains(pt))
				{
					CheckItem(5);
					SetValue(5);
					pnlDirection.Invalidate();
				}	
			}
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// OK and Cancel set DialogResult and are the accept and cancel buttons, so Enter or Escape
		/// close the dialog with that result.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTextDirection));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.pnlDirection = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.pnlPreview = new System.Windows.Forms.Panel();
			this.imlPreview = new System.Windows.Forms.ImageList(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// btnOK
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(186, 189);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "确定";
			this.btnOK.UseVisualStyleBackColor = true;
			// btnCancel
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(267, 189);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			// pnlDirection
			this.pnlDirection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlDirection.BackgroundImage")));
			this.pnlDirection.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pnlDirection.Location = new System.Drawing.Point(6, 20);
			this.pnlDirection.Name = "pnlDirection";
			this.pnlDirection.Size = new System.Drawing.Size(144, 144);
			this.pnlDirection.TabIndex = 2;
			this.pnlDirection.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlDirection_Paint);
			this.pnlDirection.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pnlDirection_MouseClick);
			// groupBox1
			this.groupBox1.Controls.Add(this.pnlDirection);
			this.groupBox1.Location = new System.Drawing.Point(12, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(156, 170);
			this.groupBox1.TabIndex = 3;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "方向";
			// groupBox2
			this.groupBox2.Controls.Add(this.pnlPreview);
			this.groupBox2.Location = new System.Drawing.Point(186, 3);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(156, 170);
			this.groupBox2.TabIndex = 4;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "预览";
			// pnlPreview
			this.pnlPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlPreview.BackgroundImage")));
			this.pnlPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pnlPreview.Location = new System.Drawing.Point(6, 20);
			this.pnlPreview.Name = "pnlPreview";
			this.pnlPreview.Size = new System.Drawing.Size(144, 144);
			this.pnlPreview.TabIndex = 2;
			// imlPreview
			this.imlPreview.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imlPreview.ImageStream")));
			this.imlPreview.TransparentColor = System.Drawing.Color.Transparent;
			this.imlPreview.Images.SetKeyName(0, "textDirectionPreview1.bmp");
			this.imlPreview.Images.SetKeyName(1, "textDirectionPreview2.bmp");
			this.imlPreview.Images.SetKeyName(2, "textDirectionPreview3.bmp");
			this.imlPreview.Images.SetKeyName(3, "textDirectionPreview4.bmp");
			this.imlPreview.Images.SetKeyName(4, "textDirectionPreview5.bmp");
			// label1
			this.label1.BackColor = System.Drawing.Color.Silver;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(0, 181);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(356, 1);
			this.label1.TabIndex = 5;
			this.label1.Text = "label1";
			// frmTextDirection
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(354, 224);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmTextDirection";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "文本方向";
			this.Load += new System.EventHandler(this.frmTextDirection_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
