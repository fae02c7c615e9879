/*
 * Shows a fixed dialog of control-code buttons that write into a text box supplied by the caller.
 * The caller sets DestTextBox, RichText and FullMode before showing the form. Every code button
 * shares one click handler, which uses the clicked button's TabIndex to pick what to append. In
 * escape mode a click appends a backslash escape, and in rich-text mode it appends the raw
 * character. The Load handler reads FullMode once to decide whether the four FNC buttons stay
 * visible, and the Close button ends the dialog with a Cancel result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyGraphics
{
	public class frmControlCode : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each code button is wired to ControlCodeButton_Click in InitializeComponent, and its
		/// TabIndex, set there from 0 to 36, is the key that handler switches on.
		/// </summary>
		private System.Windows.Forms.Button btnNul;
		private System.Windows.Forms.Button btnSoh;
		/// <summary>
		/// Its TabIndex is 37, which no case handles. It is also wired only to btnClose_Click, so
		/// it never inserts anything.
		/// </summary>
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnStx;
		private System.Windows.Forms.Button btnEtx;
		private System.Windows.Forms.Button btnAck;
		private System.Windows.Forms.Button btnEot;
		private System.Windows.Forms.Button btnEnq;
		private System.Windows.Forms.Button btnBel;
		private System.Windows.Forms.Button btnBs;
		private System.Windows.Forms.Button btnHt;
		private System.Windows.Forms.Button btnDle;
		private System.Windows.Forms.Button btnSo;
		private System.Windows.Forms.Button btnSi;
		private System.Windows.Forms.Button btnDc1;
		private System.Windows.Forms.Button btnCr;
		private System.Windows.Forms.Button btnFf;
		private System.Windows.Forms.Button btnLf;
		private System.Windows.Forms.Button btnVt;
		private System.Windows.Forms.Button btnDc3;
		private System.Windows.Forms.Button btnDc2;
		private System.Windows.Forms.Button btnGs;
		private System.Windows.Forms.Button btnDc4;
		private System.Windows.Forms.Button btnSub;
		private System.Windows.Forms.Button btnCan;
		private System.Windows.Forms.Button btnEm;
		private System.Windows.Forms.Button btnEsc;
		private System.Windows.Forms.Button BtnEtb;
		private System.Windows.Forms.Button btnSyn;
		private System.Windows.Forms.Button btnFs;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.Button btnRs;
		private System.Windows.Forms.Button btnUs;
		private System.Windows.Forms.Button btnFnc4;
		private System.Windows.Forms.Button btnFnc2;
		private System.Windows.Forms.Button btnFnc3;
		private System.Windows.Forms.Button btnFnc1;
		private System.Windows.Forms.Button btnNac;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Stays null until DestTextBox is set. While it is null, every code-button click returns
		/// before doing anything.
		/// </summary>
		private TextBox _tbxDest = null;
		/// <summary>
		/// Read on every click, so changing it while the dialog is open affects the next button
		/// pressed.
		/// </summary>
		private bool _bRichText = false;
		/// <summary>
		/// Read only in frmControlCode_Load. With the default false, the FNC buttons are hidden
		/// unless the caller sets true before showing the form.
		/// </summary>
		private bool _bFullMode = false;

		/// <summary>
		/// A new dialog has no destination, uses escape mode and hides the FNC buttons until the
		/// caller changes those properties.
		/// </summary>
		public frmControlCode()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// This is write-only and never owned by the dialog. The dialog edits that text box's Text
		/// directly.
		/// </summary>
		public TextBox DestTextBox 
		{
			// Assigning null turns later clicks into no-ops, because the click handler checks this
			// field first.
			set 
			{
				_tbxDest = value;
			}
		}

		/// <summary>
		/// Selects raw characters (true) or backslash escapes (false) for the inserted codes.
		/// </summary>
		public bool RichText 
		{
			get 
			{
				return _bRichText;
			}
			// Switching modes does not rewrite text already inserted. It only changes what the
			// next click appends.
			set 
			{
				_bRichText = value;
			}
		}

		public bool FullMode 
		{
			get 
			{
				return _bFullMode;
			}
			set 
			{
				_bFullMode = value;
			}
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is never assigned in InitializeComponent, so the null check keeps this
			// from throwing and only base.Dispose does real work.
			if( disposing )
			{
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
			this.btnNul = new System.Windows.Forms.Button();
			this.btnSoh = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnStx = new System.Windows.Forms.Button();
			this.btnEtx = new System.Windows.Forms.Button();
			this.btnAck = new System.Windows.Forms.Button();
			this.btnEot = new System.Windows.Forms.Button();
			this.btnEnq = new System.Windows.Forms.Button();
			this.btnBel = new System.Windows.Forms.Button();
			this.btnBs = new System.Windows.Forms.Button();
			this.btnHt = new System.Windows.Forms.Button();
			this.btnDle = new System.Windows.Forms.Button();
			this.btnSo = new System.Windows.Forms.Button();
			this.btnSi = new System.Windows.Forms.Button();
			this.btnDc1 = new System.Windows.Forms.Button();
			this.btnCr = new System.Windows.Forms.Button();
			this.btnFf = new System.Windows.Forms.Button();
			this.btnLf = new System.Windows.Forms.Button();
			this.btnVt = new System.Windows.Forms.Button();
			this.btnDc3 = new System.Windows.Forms.Button();
			this.btnDc2 = new System.Windows.Forms.Button();
			this.btnGs = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnRs = new System.Windows.Forms.Button();
			this.btnDc4 = new System.Windows.Forms.Button();
			this.btnSub = new System.Windows.Forms.Button();
			this.btnCan = new System.Windows.Forms.Button();
			this.btnEm = new System.Windows.Forms.Button();
			this.btnNac = new System.Windows.Forms.Button();
			this.btnEsc = new System.Windows.Forms.Button();
			this.btnUs = new System.Windows.Forms.Button();
			this.btnFnc4 = new System.Windows.Forms.Button();
			this.BtnEtb = new System.Windows.Forms.Button();
			this.btnSyn = new System.Windows.Forms.Button();
			this.btnFnc2 = new System.Windows.Forms.Button();
			this.btnFnc3 = new System.Windows.Forms.Button();
			this.btnFnc1 = new System.Windows.Forms.Button();
			this.btnFs = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btnNul
			// 
			this.btnNul.Location = new System.Drawing.Point(8, 8);
			this.btnNul.Name = "btnNul";
			this.btnNul.Size = new System.Drawing.Size(36, 23);
			this.btnNul.TabIndex = 0;
			this.btnNul.Text = "NUL";
			this.btnNul.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnSoh
			// 
			this.btnSoh.Location = new System.Drawing.Point(44, 8);
			this.btnSoh.Name = "btnSoh";
			this.btnSoh.Size = new System.Drawing.Size(36, 23);
			this.btnSoh.TabIndex = 1;
			this.btnSoh.Text = "SOH";
			this.btnSoh.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(293, 80);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 37;
			this.btnClose.Text = "关闭";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnStx
			// 
			this.btnStx.Location = new System.Drawing.Point(80, 8);
			this.btnStx.Name = "btnStx";
			this.btnStx.Size = new System.Drawing.Size(36, 23);
			this.btnStx.TabIndex = 2;
			this.btnStx.Text = "STX";
			this.btnStx.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnEtx
			// 
			this.btnEtx.Location = new System.Drawing.Point(116, 8);
			this.btnEtx.Name = "btnEtx";
			this.btnEtx.Size = new System.Drawing.Size(36, 23);
			this.btnEtx.TabIndex = 3;
			this.btnEtx.Text = "ETX";
			this.btnEtx.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnAck
			// 
			this.btnAck.Location = new System.Drawing.Point(224, 8);
			this.btnAck.Name = "btnAck";
			this.btnAck.Size = new System.Drawing.Size(36, 23);
			this.btnAck.TabIndex = 6;
			this.btnAck.Text = "ACK";
			this.btnAck.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnEot
			// 
			this.btnEot.Location = new System.Drawing.Point(152, 8);
			this.btnEot.Name = "btnEot";
			this.btnEot.Size = new System.Drawing.Size(36, 23);
			this.btnEot.TabIndex = 4;
			this.btnEot.Text = "EOT";
			this.btnEot.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnEnq
			// 
			this.btnEnq.Location = new System.Drawing.Point(188, 8);
			this.btnEnq.Name = "btnEnq";
			this.btnEnq.Size = new System.Drawing.Size(36, 23);
			this.btnEnq.TabIndex = 5;
			this.btnEnq.Text = "ENQ";
			this.btnEnq.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnBel
			// 
			this.btnBel.Location = new System.Drawing.Point(260, 8);
			this.btnBel.Name = "btnBel";
			this.btnBel.Size = new System.Drawing.Size(36, 23);
			this.btnBel.TabIndex = 7;
			this.btnBel.Text = "BEL";
			this.btnBel.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnBs
			// 
			this.btnBs.Location = new System.Drawing.Point(296, 8);
			this.btnBs.Name = "btnBs";
			this.btnBs.Size = new System.Drawing.Size(36, 23);
			this.btnBs.TabIndex = 8;
			this.btnBs.Text = "BS";
			this.btnBs.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnHt
			// 
			this.btnHt.Location = new System.Drawing.Point(332, 8);
			this.btnHt.Name = "btnHt";
			this.btnHt.Size = new System.Drawing.Size(36, 23);
			this.btnHt.TabIndex = 9;
			this.btnHt.Text = "HT";
			this.btnHt.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDle
			// 
			this.btnDle.Location = new System.Drawing.Point(224, 32);
			this.btnDle.Name = "btnDle";
			this.btnDle.Size = new System.Drawing.Size(36, 23);
			this.btnDle.TabIndex = 16;
			this.btnDle.Text = "DLE";
			this.btnDle.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnSo
			// 
			this.btnSo.Location = new System.Drawing.Point(152, 32);
			this.btnSo.Name = "btnSo";
			this.btnSo.Size = new System.Drawing.Size(36, 23);
			this.btnSo.TabIndex = 14;
			this.btnSo.Text = "SO";
			this.btnSo.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnSi
			// 
			this.btnSi.Location = new System.Drawing.Point(188, 32);
			this.btnSi.Name = "btnSi";
			this.btnSi.Size = new System.Drawing.Size(36, 23);
			this.btnSi.TabIndex = 15;
			this.btnSi.Text = "SI";
			this.btnSi.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDc1
			// 
			this.btnDc1.Location = new System.Drawing.Point(260, 32);
			this.btnDc1.Name = "btnDc1";
			this.btnDc1.Size = new System.Drawing.Size(36, 23);
			this.btnDc1.TabIndex = 17;
			this.btnDc1.Text = "DC1";
			this.btnDc1.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnCr
			// 
			this.btnCr.Location = new System.Drawing.Point(116, 32);
			this.btnCr.Name = "btnCr";
			this.btnCr.Size = new System.Drawing.Size(36, 23);
			this.btnCr.TabIndex = 13;
			this.btnCr.Text = "CR";
			this.btnCr.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFf
			// 
			this.btnFf.Location = new System.Drawing.Point(80, 32);
			this.btnFf.Name = "btnFf";
			this.btnFf.Size = new System.Drawing.Size(36, 23);
			this.btnFf.TabIndex = 12;
			this.btnFf.Text = "FF";
			this.btnFf.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnLf
			// 
			this.btnLf.Location = new System.Drawing.Point(8, 32);
			this.btnLf.Name = "btnLf";
			this.btnLf.Size = new System.Drawing.Size(36, 23);
			this.btnLf.TabIndex = 10;
			this.btnLf.Text = "LF";
			this.btnLf.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnVt
			// 
			this.btnVt.Location = new System.Drawing.Point(44, 32);
			this.btnVt.Name = "btnVt";
			this.btnVt.Size = new System.Drawing.Size(36, 23);
			this.btnVt.TabIndex = 11;
			this.btnVt.Text = "VT";
			this.btnVt.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDc3
			// 
			this.btnDc3.Location = new System.Drawing.Point(332, 32);
			this.btnDc3.Name = "btnDc3";
			this.btnDc3.Size = new System.Drawing.Size(36, 23);
			this.btnDc3.TabIndex = 19;
			this.btnDc3.Text = "DC3";
			this.btnDc3.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDc2
			// 
			this.btnDc2.Location = new System.Drawing.Point(296, 32);
			this.btnDc2.Name = "btnDc2";
			this.btnDc2.Size = new System.Drawing.Size(36, 23);
			this.btnDc2.TabIndex = 18;
			this.btnDc2.Text = "DC2";
			this.btnDc2.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnGs
			// 
			this.btnGs.Location = new System.Drawing.Point(332, 56);
			this.btnGs.Name = "btnGs";
			this.btnGs.Size = new System.Drawing.Size(36, 23);
			this.btnGs.TabIndex = 29;
			this.btnGs.Text = "GS";
			this.btnGs.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDel
			// 
			this.btnDel.Location = new System.Drawing.Point(80, 80);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(36, 23);
			this.btnDel.TabIndex = 32;
			this.btnDel.Text = "DEL";
			this.btnDel.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnRs
			// 
			this.btnRs.Location = new System.Drawing.Point(8, 80);
			this.btnRs.Name = "btnRs";
			this.btnRs.Size = new System.Drawing.Size(36, 23);
			this.btnRs.TabIndex = 30;
			this.btnRs.Text = "RS";
			this.btnRs.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnDc4
			// 
			this.btnDc4.Location = new System.Drawing.Point(8, 56);
			this.btnDc4.Name = "btnDc4";
			this.btnDc4.Size = new System.Drawing.Size(36, 23);
			this.btnDc4.TabIndex = 20;
			this.btnDc4.Text = "DC4";
			this.btnDc4.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnSub
			// 
			this.btnSub.Location = new System.Drawing.Point(224, 56);
			this.btnSub.Name = "btnSub";
			this.btnSub.Size = new System.Drawing.Size(36, 23);
			this.btnSub.TabIndex = 26;
			this.btnSub.Text = "SUB";
			this.btnSub.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnCan
			// 
			this.btnCan.Location = new System.Drawing.Point(152, 56);
			this.btnCan.Name = "btnCan";
			this.btnCan.Size = new System.Drawing.Size(36, 23);
			this.btnCan.TabIndex = 24;
			this.btnCan.Text = "CAN";
			this.btnCan.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnEm
			// 
			this.btnEm.Location = new System.Drawing.Point(188, 56);
			this.btnEm.Name = "btnEm";
			this.btnEm.Size = new System.Drawing.Size(36, 23);
			this.btnEm.TabIndex = 25;
			this.btnEm.Text = "EM";
			this.btnEm.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnNac
			// 
			this.btnNac.Location = new System.Drawing.Point(44, 56);
			this.btnNac.Name = "btnNac";
			this.btnNac.Size = new System.Drawing.Size(36, 23);
			this.btnNac.TabIndex = 21;
			this.btnNac.Text = "NAC";
			this.btnNac.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnEsc
			// 
			this.btnEsc.Location = new System.Drawing.Point(260, 56);
			this.btnEsc.Name = "btnEsc";
			this.btnEsc.Size = new System.Drawing.Size(36, 23);
			this.btnEsc.TabIndex = 27;
			this.btnEsc.Text = "ESC";
			this.btnEsc.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnUs
			// 
			this.btnUs.Location = new System.Drawing.Point(44, 80);
			this.btnUs.Name = "btnUs";
			this.btnUs.Size = new System.Drawing.Size(36, 23);
			this.btnUs.TabIndex = 31;
			this.btnUs.Text = "US";
			this.btnUs.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFnc4
			// 
			this.btnFnc4.Location = new System.Drawing.Point(236, 80);
			this.btnFnc4.Name = "btnFnc4";
			this.btnFnc4.Size = new System.Drawing.Size(40, 23);
			this.btnFnc4.TabIndex = 36;
			this.btnFnc4.Text = "FNC4";
			this.btnFnc4.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// BtnEtb
			// 
			this.BtnEtb.Location = new System.Drawing.Point(116, 56);
			this.BtnEtb.Name = "BtnEtb";
			this.BtnEtb.Size = new System.Drawing.Size(36, 23);
			this.BtnEtb.TabIndex = 23;
			this.BtnEtb.Text = "ETB";
			this.BtnEtb.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnSyn
			// 
			this.btnSyn.Location = new System.Drawing.Point(80, 56);
			this.btnSyn.Name = "btnSyn";
			this.btnSyn.Size = new System.Drawing.Size(36, 23);
			this.btnSyn.TabIndex = 22;
			this.btnSyn.Text = "SYN";
			this.btnSyn.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFnc2
			// 
			this.btnFnc2.Location = new System.Drawing.Point(156, 80);
			this.btnFnc2.Name = "btnFnc2";
			this.btnFnc2.Size = new System.Drawing.Size(40, 23);
			this.btnFnc2.TabIndex = 34;
			this.btnFnc2.Text = "FNC2";
			this.btnFnc2.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFnc3
			// 
			this.btnFnc3.Location = new System.Drawing.Point(196, 80);
			this.btnFnc3.Name = "btnFnc3";
			this.btnFnc3.Size = new System.Drawing.Size(40, 23);
			this.btnFnc3.TabIndex = 35;
			this.btnFnc3.Text = "FNC3";
			this.btnFnc3.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFnc1
			// 
			this.btnFnc1.Location = new System.Drawing.Point(116, 80);
			this.btnFnc1.Name = "btnFnc1";
			this.btnFnc1.Size = new System.Drawing.Size(40, 23);
			this.btnFnc1.TabIndex = 33;
			this.btnFnc1.Text = "FNC1";
			this.btnFnc1.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// btnFs
			// 
			this.btnFs.Location = new System.Drawing.Point(296, 56);
			this.btnFs.Name = "btnFs";
			this.btnFs.Size = new System.Drawing.Size(36, 23);
			this.btnFs.TabIndex = 28;
			this.btnFs.Text = "FS";
			this.btnFs.Click += new System.EventHandler(this.ControlCodeButton_Click);
			// 
			// frmControlCode
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(378, 112);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnNul);
			this.Controls.Add(this.btnSoh);
			this.Controls.Add(this.btnStx);
			this.Controls.Add(this.btnEtx);
			this.Controls.Add(this.btnAck);
			this.Controls.Add(this.btnEot);
			this.Controls.Add(this.btnEnq);
			this.Controls.Add(this.btnBel);
			this.Controls.Add(this.btnBs);
			this.Controls.Add(this.btnHt);
			this.Controls.Add(this.btnDle);
			this.Controls.Add(this.btnSo);
			this.Controls.Add(this.btnSi);
			this.Controls.Add(this.btnDc1);
			this.Controls.Add(this.btnCr);
			this.Controls.Add(this.btnFf);
			this.Controls.Add(this.btnLf);
			this.Controls.Add(this.btnVt);
			this.Controls.Add(this.btnDc3);
			this.Controls.Add(this.btnDc2);
			this.Controls.Add(this.btnGs);
			this.Controls.Add(this.btnDel);
			this.Controls.Add(this.btnRs);
			this.Controls.Add(this.btnDc4);
			this.Controls.Add(this.btnSub);
			this.Controls.Add(this.btnCan);
			this.Controls.Add(this.btnEm);
			this.Controls.Add(this.btnNac);
			this.Controls.Add(this.btnEsc);
			this.Controls.Add(this.btnUs);
			this.Controls.Add(this.btnFnc4);
			this.Controls.Add(this.BtnEtb);
			this.Controls.Add(this.btnSyn);
			this.Controls.Add(this.btnFnc2);
			this.Controls.Add(this.btnFnc3);
			this.Controls.Add(this.btnFnc1);
			this.Controls.Add(this.btnFs);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmControlCode";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "控制码";
			this.Load += new System.EventHandler(this.frmControlCode_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmControlCode_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// FNC buttons only show in full mode, so set FullMode before the form loads. Changing it
		/// later has no effect on which buttons are visible.
		/// </summary>
		private void frmControlCode_Load(object sender, System.EventArgs e)
		{
			// Makes Close look like the default button. It is also the CancelButton, so Esc closes
			// the dialog.
			btnClose.NotifyDefault(true);
			// The hidden buttons keep TabIndex 33 to 36, so their switch cases are reached only
			// when full mode left them visible.
			if(!_bFullMode)
			{
				btnFnc1.Visible = false;
				btnFnc2.Visible = false;
				btnFnc3.Visible = false;
				btnFnc4.Visible = false;
			}
		}

		private void ControlCodeButton_Click(object sender, System.EventArgs e)
		{
			// With no destination set, a click does nothing. The dialog never writes back anywhere
			// else.
			if(_tbxDest == null) 
				return;

			// The selection is deleted first, but the code is still appended at the end of the
			// text, not at the caret.
			if(_tbxDest.SelectedText != "")
			{
				//replace string
				_tbxDest.Text = _tbxDest.Text.Remove(_tbxDest.SelectionStart,
					_tbxDest.SelectionLength);
			}
			// The button's TabIndex, not its name or caption, picks the code, so reordering tabs
			// in the designer changes what each button inserts. Indexes 0 to 31 follow the button
			// order NUL to US, 32 is DEL and 33 to 36 are FNC1 to FNC4.
			Button btn = (Button)sender;
			// Plain text fields get a two-character escape (backslash plus a code). Rich text
			// fields get the raw character instead.
			if(!_bRichText) 
			{
				// Each case reassigns Text with the whole string plus the suffix. For example,
				// with "AB" in the box, clicking ESC (TabIndex 27) gives "AB\R", four characters.
				// An index with no case appends nothing, but the caret is still moved to the end.
				switch(btn.TabIndex)
				{
					case 0:
						_tbxDest.Text += @"\0";
						break;
					case 1:
						_tbxDest.Text += @"\1";
						break;
					case 2:
						_tbxDest.Text += @"\2";
						break;
					case 3:
						_tbxDest.Text += @"\3";
						break;
					case 4:
						_tbxDest.Text += @"\4";
						break;
					case 5:
						_tbxDest.Text += @"\5";
						break;
					case 6:
						_tbxDest.Text += @"\6";
						break;
					case 7:
						_tbxDest.Text += @"\7";
						break;
					case 8:
						_tbxDest.Text += @"\8";
						break;
					case 9:
						_tbxDest.Text += @"\9";
						break;
					// Past 9 the escape switches to letters, so 10 becomes "\A" and 32 (DEL)
					// becomes "\W".
					case 10:
						// Letters continue in alphabetical order from index 10, so index n maps to
						// the letter at position n minus 10 from 'A'. For example, 27 minus 10 is
						// 17, which gives 'R'.
						_tbxDest.Text += @"\A";
						break;
					case 11:
						_tbxDest.Text += @"\B";
						break;
					case 12:
						_tbxDest.Text += @"\C";
						break;
					case 13:
						_tbxDest.Text += @"\D";
						break;
					case 14:
						_tbxDest.Text += @"\E";
						break;
					case 15:
						_tbxDest.Text += @"\F";
						break;
					case 16:
						_tbxDest.Text += @"\G";
						break;
					case 17:
						_tbxDest.Text += @"\H";
						break;
					case 18:
						_tbxDest.Text += @"\I";
						break;
					case 19:
						_tbxDest.Text += @"\J";
						break;
					case 20:
						_tbxDest.Text += @"\K";
						break;
					case 21:
						_tbxDest.Text += @"\L";
						break;
					case 22:
						_tbxDest.Text += @"\M";
						break;
					case 23:
						_tbxDest.Text += @"\N";
						break;
					case 24:
						_tbxDest.Text += @"\O";
						break;
					case 25:
						_tbxDest.Text += @"\P";
						break;
					case 26:
						_tbxDest.Text += @"\Q";
						break;
					case 27:
						_tbxDest.Text += @"\R";
						break;
					case 28:
						_tbxDest.Text += @"\S";
						break;
					case 29:
						_tbxDest.Text += @"\T";
						break;
					case 30:
						_tbxDest.Text += @"\U";
						break;
					case 31:
						_tbxDest.Text += @"\V";
						break;
					case 32:
						_tbxDest.Text += @"\W";
						break;
					// FNC1 to FNC4 are always written as lowercase escapes, the same in both
					// modes, since they have no ASCII character.
					case 33:
						// These strings are identical to the ones in the rich-text branch, so the
						// FNC buttons give the same output whatever RichText is.
						_tbxDest.Text += @"\a";
						break;
					case 34:
						_tbxDest.Text += @"\b";
						break;
					case 35:
						_tbxDest.Text += @"\c";
						break;
					case 36:
						_tbxDest.Text += @"\d";
						break;
				}
			}
			else 
			{
				// Here indexes 1 to 31 append one character whose code equals the index. For
				// example, CR (TabIndex 13) turns "AB" into a three-character string ending in
				// (char)13. Only index 0 and 33 to 36 append more than one character.
				switch (btn.TabIndex)
				{
					// NUL is written as the literal text "[NUL]" because a raw zero character
					// would not stay intact in the text box.
					case 0:
						_tbxDest.Text += "[NUL]";
						break;
					case 1:
						// Adding a char to a string converts the char to a one-character string,
						// so Text grows by exactly one.
						_tbxDest.Text += (char)1;
						break;
					case 2:
						_tbxDest.Text += (char)2;
						break;
					case 3:
						_tbxDest.Text += (char)3;
						break;
					case 4:
						_tbxDest.Text += (char)4;
						break;
					case 5:
						_tbxDest.Text += (char)5;
						break;
					case 6:
						_tbxDest.Text += (char)6;
						break;
					case 7:
						_tbxDest.Text += (char)7;
						break;
					case 8:
						_tbxDest.Text += (char)8;
						break;
					case 9:
						_tbxDest.Text += (char)9;
						break;
					case 10:
						_tbxDest.Text += (char)10;
						break;
					case 11:
						_tbxDest.Text += (char)11;
						break;
					case 12:
						_tbxDest.Text += (char)12;
						break;
					case 13:
						_tbxDest.Text += (char)13;
						break;
					case 14:
						_tbxDest.Text += (char)14;
						break;
					case 15:
						_tbxDest.Text += (char)15;
						break;
					case 16:
						_tbxDest.Text += (char)16;
						break;
					case 17:
						_tbxDest.Text += (char)17;
						break;
					case 18:
						_tbxDest.Text += (char)18;
						break;
					case 19:
						_tbxDest.Text += (char)19;
						break;
					case 20:
						_tbxDest.Text += (char)20;
						break;
					case 21:
						_tbxDest.Text += (char)21;
						break;
					case 22:
						_tbxDest.Text += (char)22;
						break;
					case 23:
						_tbxDest.Text += (char)23;
						break;
					case 24:
						_tbxDest.Text += (char)24;
						break;
					case 25:
						_tbxDest.Text += (char)25;
						break;
					case 26:
						_tbxDest.Text += (char)26;
						break;
					case 27:
						_tbxDest.Text += (char)27;
						break;
					case 28:
						_tbxDest.Text += (char)28;
						break;
					case 29:
						_tbxDest.Text += (char)29;
						break;
					case 30:
						_tbxDest.Text += (char)30;
						break;
					case 31:
						_tbxDest.Text += (char)31;
						break;
					// In this mode DEL is character 127, not 32, so it breaks the pattern where
					// each index equals its character code.
					case 32:
						// 127 is written here directly, while the escape branch writes "\W" for
						// the same button.
						_tbxDest.Text += (char)127;
						break;
					case 33:
						_tbxDest.Text += @"\a";
						break;
					case 34:
						_tbxDest.Text += @"\b";
						break;
					case 35:
						_tbxDest.Text += @"\c";
						break;
					case 36:
						_tbxDest.Text += @"\d";
						break;
				}
			}
			// Moves the caret after the last appended character, with no selection.
			_tbxDest.Select(_tbxDest.Text.Length, 0);
		}

		/// <summary>
		/// The handler leaves e.Cancel untouched, so closing always goes ahead.
		/// </summary>
		private void frmControlCode_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// Because btnClose.DialogResult is Cancel, a ShowDialog call that opened this form
			// returns Cancel after this Close.
			Close();
		}
	}
}
